using System;
using System.Collections.Generic;
using Dominio;

namespace Negocio
{
    public class Especie_MascotaDB
    {
        private ConexionDB conexionDB = new ConexionDB();

        public List<Especie_Mascota> ListarActivos()
        {
            try
            {
                List<Especie_Mascota> lista = new List<Especie_Mascota>(); //creo una lista vacia

                string consulta = "select * from Pet_Types where _State = 1 order by _ID asc";
                conexionDB.EjecutarConsulta(consulta);

                while (conexionDB.Lector.Read())
                {
                    Especie_Mascota aux = new Especie_Mascota();

                    // Convert.ToInt64 throws if _ID is DBNull, while ToString on a DBNull
                    // _Description gives an empty string.
                    aux.ID = Convert.ToInt64(conexionDB.Lector["_ID"]);
                    aux.Descripcion = conexionDB.Lector["_Description"].ToString();
                    aux.Estado = true;

                    lista.Add(aux);
                }

                return lista;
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
