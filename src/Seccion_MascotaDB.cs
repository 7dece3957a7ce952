/*
 * Lists the active pet sections in Pet_Sections, ordered by _ID, through a shared ConexionDB that
 * is closed in the finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dominio;

namespace Negocio
{
    public class Seccion_MascotaDB
    {
        ConexionDB conexionDB = new ConexionDB();

        public List<Seccion_Mascota> ListarActivas()
        {
            try
            {
                List<Seccion_Mascota> lista = new List<Seccion_Mascota>();
                string consulta = "select * from Pet_Sections where _State = 1 order by _ID asc";
                conexionDB.EjecutarConsulta(consulta);

                while (conexionDB.Lector.Read())
                {
                    Seccion_Mascota seccion = new Seccion_Mascota();
                    // Convert.ToInt32 accepts any numeric column type, but a value outside the int
                    // range throws OverflowException.
                    seccion.ID = Convert.ToInt32(conexionDB.Lector["_ID"]);
                    seccion.Descripcion = conexionDB.Lector["_Description"].ToString();
                    // Set directly rather than read from the row, since the query only returns
                    // rows with _State = 1.
                    seccion.Estado = true;
                    lista.Add(seccion);
                }
                return lista;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                conexionDB.CerrarConexion();
            }
        }
    }
}
