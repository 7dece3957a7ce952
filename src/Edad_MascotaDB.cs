/*
 * Reads the rows of Pet_Ages whose _State is 1, sorted by _Order, and turns each into an
 * Edad_Mascota. It runs the query through this instance's ConexionDB and closes it in finally,
 * whether the mapping succeeds or throws.
 */
using System;
using System.Collections.Generic;
using Dominio;

namespace Negocio
{
    public class Edad_MascotaDB
    {
        private ConexionDB conexionDB = new ConexionDB();

        public List<Edad_Mascota> ListarActivos()
        {
            try
            {
                List<Edad_Mascota> lista = new List<Edad_Mascota>(); //creo una lista vacia

                // The _State = 1 filter is why Estado is set to true below instead of being read
                // from the row.
                string consulta = "select * from Pet_Ages where _State = 1 order by _Order asc";
                conexionDB.EjecutarConsulta(consulta);

                while (conexionDB.Lector.Read())
                {
                    Edad_Mascota aux = new Edad_Mascota();

                    aux.ID = Convert.ToInt64(conexionDB.Lector["_ID"]);
                    aux.Descripcion = conexionDB.Lector["_Description"].ToString();
                    aux.Orden = Convert.ToInt32(conexionDB.Lector["_Order"]);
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
