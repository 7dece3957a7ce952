/*
 * Maps user records between Usuario objects and the Users table by building SQL text, with each
 * string value passed through Escapar. Every public method runs its query through the shared
 * ConexionDB, copies rows out of its Lector when a result is expected, and closes the connection
 * in finally, so the next call starts from a closed connection. Write methods turn any exception
 * into false, while the list methods rethrow it. Lookups by ID build on ListarTodos and filter in
 * memory rather than querying by ID.
 */
using System;
using System.Collections.Generic;
using Dominio;

namespace Negocio
{
    public class UsuarioDB
    {
        ConexionDB conexionDB = new ConexionDB();

        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted SQL literal, for example
        /// O'Brien becomes O''Brien; null comes back as null, which then concatenates as an empty
        /// quoted literal.
        /// </summary>
        private static string Escapar(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }

        public bool Agregar(Usuario usuario)
        {
            try
            {
                // New users are always inserted with _State 1, which is what makes them appear in
                // ListarActivos.
                string query = "insert into Users(_ID, _Name, _Surname, _Mail, _Picture, _State) " +
                    "values ('" + Escapar(usuario.ID) + "', '" + Escapar(usuario.Nombre) + "', '" + Escapar(usuario.Apellido) + "', " +
                    "'" + Escapar(usuario.Email) + "', '" + Escapar(usuario.Imagen) + "', 1)";

                conexionDB.EjecutarConsulta(query);

                return true;
            }
            catch
            {
                // Any exception, including one raised by the insert itself, reaches the caller
                // only as false with no detail.
                return false;
            }
            finally
            {
                conexionDB.CerrarConexion();
            }
        }

        public bool ActualizarDatos(Usuario usuario)
        {
            {
                try
                {
                    // Every editable column is rewritten at once, so fields left null on usuario
                    // become empty literals; _State is not touched, so a deactivated user stays
                    // deactivated.
                    string query = "update Users " +
                        "set _Name = '" + Escapar(usuario.Nombre) + 
                        "', _Surname = '" + Escapar(usuario.Apellido) + 
                        "', _Mail = '" + Escapar(usuario.Email) +
                        "', _Picture = '" + Escapar(usuario.Imagen) + "' " +
                        "where _ID = '" + Escapar(usuario.ID) + "'";
                    conexionDB.EjecutarConsulta(query);

                    return true;
                }
                catch
                {
                    return false;
                }
                finally
                {
                    conexionDB.CerrarConexion();
                }
            }
        }

        public bool Dar_de_Baja(Usuario usuario)
        {
            try
            {
                // Soft delete: the row is kept with _State 0, so ListarActivos skips it while
                // ListarTodos still returns it.
                string query = "update Users set _State = 0 where _ID = '" + Escapar(usuario.ID) + "'";
                conexionDB.EjecutarConsulta(query);

                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                conexionDB.CerrarConexion();
            }
        }

        public List<Usuario> ListarActivos()
        {
            try
            {
                List<Usuario> lista = new List<Usuario>();

                string query = "select * from Users where _State = 1";
                conexionDB.EjecutarConsulta(query);

                // Lector is only usable between EjecutarConsulta above and CerrarConexion in
                // finally, so each row must be copied into a Usuario inside this loop.
                while (conexionDB.Lector.Read())
                {
                    Usuario usuario = new Usuario();

                    usuario.ID = conexionDB.Lector["_ID"].ToString();
                    usuario.Nombre = conexionDB.Lector["_Name"].ToString();
                    usuario.Apellido = conexionDB.Lector["_Surname"].ToString();
                    usuario.Email = conexionDB.Lector["_Mail"].ToString();
                    usuario.Imagen = conexionDB.Lector["_Picture"].ToString();
                    // Estado is set to true without reading _State because the query only returns
                    // rows with _State = 1.
                    usuario.Estado = true;

                    lista.Add(usuario);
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

        public List<Usuario> ListarTodos()
        {
            try
            {
                List<Usuario> lista = new List<Usuario>();

                string query = "select * from Users";
                conexionDB.EjecutarConsulta(query);

                while (conexionDB.Lector.Read())
                {
                    Usuario usuario = new Usuario();

                    usuario.ID = conexionDB.Lector["_ID"].ToString();
                    usuario.Nombre = conexionDB.Lector["_Name"].ToString();
                    usuario.Apellido = conexionDB.Lector["_Surname"].ToString();
                    usuario.Email = conexionDB.Lector["_Mail"].ToString();
                    usuario.Imagen = conexionDB.Lector["_Picture"].ToString();
                    // The unboxing cast needs _State to arrive as a boolean; an integer or DBNull
                    // value there throws, and the exception is rethrown.
                    usuario.Estado = (bool)conexionDB.Lector["_State"];

                    lista.Add(usuario);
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

        public Usuario BuscarPorId(Usuario usuario)
        {
            try
            {
                // Starts as an empty Usuario, so an unknown ID yields a blank object rather than
                // null; callers have to inspect its fields to detect not-found.
                Usuario encontrado = new Usuario();

                // Scans every user, active or not, and keeps overwriting encontrado, so the last
                // row with a matching ID wins; string == compares ordinally and case-sensitively.
                foreach (Usuario user in this.ListarTodos())
                {
                    if (usuario.ID == user.ID)
                    {
                        encontrado = user;
                    }
                }

                return encontrado;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // ListarTodos has already closed the connection in its own finally; this repeats
                // the close.
                conexionDB.CerrarConexion();
            }
        }

        public bool VerificarExistencia(Usuario usuario)
        {
            try
            {
                // Returns on the first match, including deactivated users, so an ID with _State 0
                // still counts as existing.
                foreach (Usuario user in this.ListarTodos())
                {
                    if (user.ID == usuario.ID)
                    {
                        return true;
                    }
                }

                return false;
            }
            catch
            {
                // A failure while listing is reported as false, the same answer as an absent ID.
                return false;
            }
            finally
            {
                conexionDB.CerrarConexion();
            }
        }
    }
}
