/*
 * Wraps one SqlConnection and one reused SqlCommand, both built from the "CS1" connection string,
 * so it handles one query at a time. EjecutarConsulta opens the connection and leaves its reader
 * in Lector. Callers read the rows and must then call CerrarConexion, because opening a connection
 * that is already open throws InvalidOperationException.
 */
using System.Configuration;
using System.Data.SqlClient;

namespace Negocio
{
    public class ConexionDB
    {
        private SqlConnection conexion;
        private SqlCommand comando;
        private SqlDataReader lector;

        public ConexionDB()
        {
            string cadenaConexion = ConfigurationManager.ConnectionStrings["CS1"].ConnectionString;
            conexion = new SqlConnection(cadenaConexion);
            comando = new SqlCommand();
        }

        public SqlConnection AbrirConexion()
        {
            conexion.Open();
            return conexion;
        }

        // Ejecuta una consulta sin parámetros
        public void EjecutarConsulta(string consulta)
        {
            comando.CommandType = System.Data.CommandType.Text;
            comando.CommandText = consulta;
            comando.Connection = conexion;
            conexion.Open();
            lector = comando.ExecuteReader();
        }

        // Ejecuta una consulta con parámetro
        public void EjecutarConsulta(string consulta, SqlParameter parameter)
        {
            comando.CommandType = System.Data.CommandType.Text;
            comando.CommandText = consulta;
            comando.Connection = conexion;

            // The command object is shared across calls, so parameters left over from the previous
            // query are removed before the new one is added.
            comando.Parameters.Clear();
            if (parameter != null)
            {
                comando.Parameters.Add(parameter);
            }

            conexion.Open();
            lector = comando.ExecuteReader();
        }


        // Propiedad para acceder al lector desde fuera
        public SqlDataReader Lector
        {
            get { return lector; }
        }

        public void CerrarConexion()
        {
            // Lector is still null when only AbrirConexion was used, so the check skips it; the
            // reader is closed before its connection.
            if (lector != null)
                lector.Close();
            conexion.Close();
        }
    }
}
