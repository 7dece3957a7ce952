using System;
using System.Collections.Generic;
using Dominio;

namespace Negocio
{
    public class Sexo_MascotaDB
    {
        private ConexionDB conexionDB = new ConexionDB();

        public List<Sexo_Mascota> ListarActivos()
        {
            try
            {
                List<Sexo_Mascota> lista = new List<Sexo_Mascota>(); //creo una lista vacia

                string consulta = "select * from Pet_Sexes where _State = 1 order by _Description asc";
                // With no matching rows, Read returns false at once and the empty list is
                // returned.
                conexionDB.EjecutarConsulta(consulta);

                while (conexionDB.Lector.Read())
                {
                    Sexo_Mascota aux = new Sexo_Mascota();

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
            { conexionDB.CerrarConexion();  }
        }
    }
}
