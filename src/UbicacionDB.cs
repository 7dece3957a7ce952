using System;
using System.Collections.Generic;
using Dominio;

namespace Negocio
{
    public class UbicacionDB
    {
        private ConexionDB conexionDB = new ConexionDB();
        /// <summary>
        /// Each list field is replaced by a new list at the start of the matching method, so a list
        /// returned earlier keeps its contents and is not cleared by a later call.
        /// </summary>
        private List<Provincia> ListaProvincias = new List<Provincia>(); //creo una lista vacia
        private List<Municipio> ListaMunicipios = new List<Municipio>(); //creo una lista vacia
        private List<Localidad> ListaLocalidades = new List<Localidad>(); //creo una lista vacia

        public List<Provincia> ListarProvinciasActivas()
        {
            try
            {
                ListaProvincias = new List<Provincia>();
                // No _State filter is applied here, and Estado is set to true for every row
                // returned.
                string consulta = "select * from Provinces_List order by _Province_Description asc";
                conexionDB.EjecutarConsulta(consulta);

                while (conexionDB.Lector.Read())
                {
                    Provincia aux = new Provincia();

                    // The province columns are _Province_ID and _Province_Description, the same
                    // names that the municipality and locality queries read for their nested
                    // Provincia.
                    aux.ID = Convert.ToInt64(conexionDB.Lector["_Province_ID"]);
                    aux.Descripcion = conexionDB.Lector["_Province_Description"].ToString();
                    aux.Estado = true;

                    ListaProvincias.Add(aux);
                }

                return ListaProvincias;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { conexionDB.CerrarConexion(); }
        }

        public List<Municipio> ListarMunicipiosActivos()
        {
            try
            {
                ListaMunicipios = new List<Municipio>();
                string consulta = "select * from Municipalities_List order by _Municipality_Description asc";
                conexionDB.EjecutarConsulta(consulta);

                while (conexionDB.Lector.Read())
                {
                    Municipio aux = new Municipio();

                    aux.ID = Convert.ToInt64(conexionDB.Lector["_Municipality_ID"]);
                    aux.Descripcion = conexionDB.Lector["_Municipality_Description"].ToString();
                    aux.Estado = true;

                    // Writing through aux.Provincia needs Municipio to create its Provincia
                    // object, or this line throws NullReferenceException; the row must also carry
                    // the province columns alongside the municipality ones.
                    aux.Provincia.ID = Convert.ToInt64(conexionDB.Lector["_Province_ID"]);
                    aux.Provincia.Descripcion = conexionDB.Lector["_Province_Description"].ToString();
                    aux.Provincia.Estado = true;

                    ListaMunicipios.Add(aux);
                }

                return ListaMunicipios;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { conexionDB.CerrarConexion(); }
        }

        public List<Localidad> ListarLocalidadesActivas()
        {
            try
            {
                ListaLocalidades = new List<Localidad>();
                // Each locality row carries its municipality and province columns, so this one
                // query fills all three levels without further lookups.
                string consulta = "select * from Localities_List order by _Locality_Description asc";
                conexionDB.EjecutarConsulta(consulta);

                while (conexionDB.Lector.Read())
                {
                    Localidad aux = new Localidad();

                    aux.ID = Convert.ToInt64(conexionDB.Lector["_Locality_ID"]);
                    aux.Descripcion = conexionDB.Lector["_Locality_Description"].ToString();
                    aux.Estado = true;

                    aux.Municipio.ID = Convert.ToInt64(conexionDB.Lector["_Municipality_ID"]);
                    aux.Municipio.Descripcion = conexionDB.Lector["_Municipality_Description"].ToString();
                    aux.Municipio.Estado = true;

                    // Both aux.Municipio and its Provincia must already exist after construction
                    // for these chained assignments to succeed.
                    aux.Municipio.Provincia.ID = Convert.ToInt64(conexionDB.Lector["_Province_ID"]);
                    aux.Municipio.Provincia.Descripcion = conexionDB.Lector["_Province_Description"].ToString();
                    aux.Municipio.Provincia.Estado = true;

                    ListaLocalidades.Add(aux);
                }

                return ListaLocalidades;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { conexionDB.CerrarConexion(); }
        }

        public List<Municipio> ListarMunicipiosActivosPorProvincia(Provincia provincia)
        {
            try
            {
                // ListaMunicipios is shared with ListarMunicipiosActivos, so whichever of the two
                // runs last leaves its result in the field.
                ListaMunicipios = new List<Municipio>();
                // The province ID is concatenated into the SQL text: for provincia.ID = 6 the
                // query becomes "... where _Province_ID = 6 order by _Municipality_Description
                // asc". A null provincia throws before any query runs, and the finally block still
                // calls CerrarConexion.
                string consulta = "select * from Municipalities_List where _Province_ID = " + provincia.ID + " order by _Municipality_Description asc";
                conexionDB.EjecutarConsulta(consulta);

                while (conexionDB.Lector.Read())
                {
                    Municipio aux = new Municipio();

                    aux.ID = Convert.ToInt64(conexionDB.Lector["_Municipality_ID"]);
                    aux.Descripcion = conexionDB.Lector["_Municipality_Description"].ToString();
                    aux.Estado = true;

                    aux.Provincia.ID = Convert.ToInt64(conexionDB.Lector["_Province_ID"]);
                    aux.Provincia.Descripcion = conexionDB.Lector["_Province_Description"].ToString();
                    aux.Provincia.Estado = true;

                    ListaMunicipios.Add(aux);
                }

                return ListaMunicipios;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { conexionDB.CerrarConexion(); }
        }

        public List<Localidad> ListarLocalidadesActivasPorMunicipio(Municipio municipio)
        {
            try
            {
                ListaLocalidades = new List<Localidad>();
                // For municipio.ID = 12 the text ends "where _Municipality_ID = 12 order by
                // _Locality_Description asc"; if no rows match, an empty list is returned.
                string consulta = "select * from Localities_List where _Municipality_ID = " + municipio.ID + " order by _Locality_Description asc";
                conexionDB.EjecutarConsulta(consulta);

                while (conexionDB.Lector.Read())
                {
                    Localidad aux = new Localidad();

                    aux.ID = Convert.ToInt64(conexionDB.Lector["_Locality_ID"]);
                    aux.Descripcion = conexionDB.Lector["_Locality_Description"].ToString();
                    aux.Estado = true;

                    aux.Municipio.ID = Convert.ToInt64(conexionDB.Lector["_Municipality_ID"]);
                    aux.Municipio.Descripcion = conexionDB.Lector["_Municipality_Description"].ToString();
                    aux.Municipio.Estado = true;

                    aux.Municipio.Provincia.ID = Convert.ToInt64(conexionDB.Lector["_Province_ID"]);
                    aux.Municipio.Provincia.Descripcion = conexionDB.Lector["_Province_Description"].ToString();
                    aux.Municipio.Provincia.Estado = true;

                    ListaLocalidades.Add(aux);
                }

                return ListaLocalidades;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { conexionDB.CerrarConexion(); }
        }

        /// <summary>
        /// Changes and returns the same Localidad that was passed in, using only its ID as input;
        /// the object's Municipio and nested Provincia must already exist.
        /// </summary>
        public Localidad BuscarLocalidadPorId(Localidad localidad)
        {
            try
            {
                string consulta = "select * from Localities_List where _Locality_ID = " + localidad.ID;
                conexionDB.EjecutarConsulta(consulta);

                // Only the first row is read; if no locality has that ID, the object comes back
                // unchanged, with its ID and other fields as the caller set them.
                if (conexionDB.Lector.Read())
                {
                    localidad.ID = Convert.ToInt64(conexionDB.Lector["_Locality_ID"]);
                    localidad.Descripcion = conexionDB.Lector["_Locality_Description"].ToString();
                    localidad.Estado = true;

                    localidad.Municipio.ID = Convert.ToInt64(conexionDB.Lector["_Municipality_ID"]);
                    localidad.Municipio.Descripcion = conexionDB.Lector["_Municipality_Description"].ToString();
                    localidad.Municipio.Estado = true;

                    localidad.Municipio.Provincia.ID = Convert.ToInt64(conexionDB.Lector["_Province_ID"]);
                    localidad.Municipio.Provincia.Descripcion = conexionDB.Lector["_Province_Description"].ToString();
                    localidad.Municipio.Provincia.Estado = true;
                }

                // Callers can't tell found from not found by the return value alone, since the
                // same reference comes back either way.
                return localidad;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { conexionDB.CerrarConexion(); }
        }

    }
}
