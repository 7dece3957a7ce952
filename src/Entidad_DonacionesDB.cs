/*
 * Reads and writes rows of the Entities table as Entidad_Donaciones objects. Agregar and
 * AgregarImagen each open their own short-lived connection from "CS1". The update, the logical
 * delete, the lookup and the three list methods use the shared conexionDB and close it in their
 * finally blocks. Every read maps the current reader row through CargarCamposEntidad, which also
 * loads the full locality and builds the contact links. Creating an entity takes two steps:
 * Agregar inserts the row and fills the ID, then AgregarImagen stores the image for that ID.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Configuration;
using Dominio;

namespace Negocio
{
    public class Entidad_DonacionesDB
    {
        /// <summary>
        /// This one connection and its reader are shared by every method here except Agregar and
        /// AgregarImagen, so calls on one instance must not overlap.
        /// </summary>
        ConexionDB conexionDB = new ConexionDB();
        /// <summary>
        /// CargarCamposEntidad uses this to turn a locality ID into the full locality.
        /// </summary>
        UbicacionDB ubicacionDB = new UbicacionDB();

        public Entidad_Donaciones Agregar(Entidad_Donaciones entidad)
        {
            try
            {
                // Opens its own connection instead of conexionDB, so the insert neither depends on
                // nor disturbs the shared connection.
                using (var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["CS1"].ConnectionString))
                {
                    conn.Open();

                    // Both statements run as one batch. SCOPE_IDENTITY returns the identity
                    // created by this INSERT as a numeric value, which ExecuteScalar hands back
                    // and Convert.ToInt64 turns into the ID.
                    string query = @"
                        INSERT INTO Entities (_Name, _ID_Locality, _Contact_1, _Contact_2, _Contact_3, _Contact_4, _Link, _Description, _State)
                        VALUES (@_Name, @_ID_Locality, @_Contact_1, @_Contact_2, @_Contact_3, @_Contact_4, @_Link, @_Description, @_State);
                        SELECT SCOPE_IDENTITY();";   // Esto recupera el ID insertado

                    using (var cmd = new SqlCommand(query, conn))
                    {
                        // Parámetros
                        cmd.Parameters.AddWithValue("@_Name", entidad.Nombre);
                        // Localidad and Contacto must not be null; a null one throws
                        // NullReferenceException before the command runs.
                        cmd.Parameters.AddWithValue("@_ID_Locality", entidad.Localidad.ID);
                        cmd.Parameters.AddWithValue("@_Contact_1", entidad.Contacto.Contacto_1);
                        cmd.Parameters.AddWithValue("@_Contact_2", entidad.Contacto.Contacto_2);
                        cmd.Parameters.AddWithValue("@_Contact_3", entidad.Contacto.Contacto_3);
                        cmd.Parameters.AddWithValue("@_Contact_4", entidad.Contacto.Contacto_4);
                        cmd.Parameters.AddWithValue("@_State", entidad.Estado);
                        // A blank or whitespace-only link or description is stored as NULL.
                        // CargarCamposEntidad later reads a NULL link through its fallback chain
                        // and a NULL description as "".
                        cmd.Parameters.AddWithValue("@_Link", string.IsNullOrWhiteSpace(entidad.Link) ? (object)DBNull.Value : entidad.Link);
                        cmd.Parameters.AddWithValue("@_Description", string.IsNullOrWhiteSpace(entidad.Descripcion) ? (object)DBNull.Value : entidad.Descripcion);

                        // Capturamos el ID recién insertado
                        entidad.ID = Convert.ToInt64(cmd.ExecuteScalar());
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, from opening the connection to the insert, reaches the caller as an
                // exception.
                throw ex;
            }
            return entidad;
        }


        /// <summary>
        /// Sets only _Image for entidad.ID, so it belongs after Agregar has filled the ID.
        /// </summary>
        public void AgregarImagen(Entidad_Donaciones entidad)
        {
            try
            {
                using (var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["CS1"].ConnectionString))
                {
                    conn.Open();

                    string query = @"
                        UPDATE Entities SET _Image = @_Image WHERE _ID = @_ID;";

                    using (var cmd = new SqlCommand(query, conn))
                    {
                        // Parámetros
                        cmd.Parameters.AddWithValue("@_Image", entidad.Imagen.Link);
                        // If no row has this ID, the update changes nothing and raises no error.
                        cmd.Parameters.AddWithValue("@_ID", entidad.ID);

                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Returns true once the update has run, even if no row matched _ID, and false on any
        /// exception.
        /// </summary>
        public bool Modificar(Entidad_Donaciones entidad)
        {
            try
            {
                using (var Command = new SqlCommand(@"
                UPDATE Entities SET 
                    _Name = @_Name,
                    _Image = @_Image,
                    _Description = @_Description,
                    _ID_Locality = @_ID_Locality,
                    _Contact_1 = @_Contact_1,
                    _Contact_2 = @_Contact_2,
                    _Contact_3 = @_Contact_3,
                    _Contact_4 = @_Contact_4,
                    _Link = @_Link,
                    _State = @_State
                WHERE _ID = @_ID", conexionDB.AbrirConexion()))
                {
                    // Parámetros obligatorios
                    Command.Parameters.AddWithValue("@_Name", entidad.Nombre);
                    // Every column is rewritten, _Image included, so the caller must carry the
                    // current image link and all four contacts, or they are replaced.
                    Command.Parameters.AddWithValue("@_Image", entidad.Imagen.Link);
                    Command.Parameters.AddWithValue("@_Description", string.IsNullOrWhiteSpace(entidad.Descripcion) ? (object)DBNull.Value : entidad.Descripcion);

                    Command.Parameters.AddWithValue("@_ID_Locality", entidad.Localidad.ID);
                    Command.Parameters.AddWithValue("@_Contact_1", entidad.Contacto.Contacto_1);
                    Command.Parameters.AddWithValue("@_Contact_2", entidad.Contacto.Contacto_2);
                    Command.Parameters.AddWithValue("@_Contact_3", entidad.Contacto.Contacto_3);
                    Command.Parameters.AddWithValue("@_Contact_4", entidad.Contacto.Contacto_4);

                    // Parámetros opcionales
                    Command.Parameters.AddWithValue("@_Link", string.IsNullOrWhiteSpace(entidad.Link) ? (object)DBNull.Value : entidad.Link);

                    // Estado is sent here as 1 or 0, while Agregar passes the bool itself.
                    Command.Parameters.AddWithValue("@_State", entidad.Estado == true ? 1 : 0);
                    Command.Parameters.AddWithValue("@_ID", entidad.ID);

                    Command.ExecuteNonQuery();
                }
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


         //BAJA LOGICA CAMBIA EL ESTADO DE LA ENTIDAD LUEGO DE UNA BAJA
        public bool BajaLogica(Entidad_Donaciones entidad)
        {
            try
            {
                // The _State = 1 condition leaves an already inactive row untouched. True is still
                // returned because the affected row count is never checked.
                string consulta = "update Entities set _State = 0 where _State = 1 and _ID = @_ID";
                conexionDB.EjecutarConsulta(consulta, new SqlParameter("@_ID", entidad.ID));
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


        //PARA VER LA INFO DE LA ENTIDAD CON SU ID Y CARGARLA EN LA PROPIEDAD CORRESPONDIENTE
        public Entidad_Donaciones BuscarPorId(Entidad_Donaciones entidad)
        {
            try
            {
                string consulta = "select * from Entities where _ID = @_ID";
                conexionDB.EjecutarConsulta(consulta, new SqlParameter("@_ID", entidad.ID));

                // When no row matches, the entity passed in is returned unchanged.
                if (conexionDB.Lector.Read())
                {
                    entidad = CargarCamposEntidad(entidad);
                }
                return entidad;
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


        public List<Entidad_Donaciones> ListarTodas()
        {
            try
            {
                List<Entidad_Donaciones> lista = new List<Entidad_Donaciones>();

                // Lists the newest rows first by _Dischard_Date, with inactive rows included.
                string consulta = "select * from Entities order by _Dischard_Date desc";
                conexionDB.EjecutarConsulta(consulta);

                while (conexionDB.Lector.Read())
                {
                    Entidad_Donaciones entidad = new Entidad_Donaciones();
                    entidad = CargarCamposEntidad(entidad);
                    lista.Add(entidad);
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

        public List<Entidad_Donaciones> ListarActivasBack()
        {
            try
            {
                List<Entidad_Donaciones> lista = new List<Entidad_Donaciones>();

                // There is no _State filter here: active and inactive rows are both returned,
                // sorted by _Name.
                string consulta = "select * from Entities order by _Name asc";
                conexionDB.EjecutarConsulta(consulta);

                while (conexionDB.Lector.Read())
                {
                    Entidad_Donaciones entidad = new Entidad_Donaciones();
                    entidad = CargarCamposEntidad(entidad);
                    lista.Add(entidad);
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

        public List<Entidad_Donaciones> ListarActivasFront()
        {
            try
            {
                List<Entidad_Donaciones> lista = new List<Entidad_Donaciones>();

                // Returns only active rows, sorted by _Name.
                string consulta = "select * from Entities where _State = 1 order by _Name asc";
                conexionDB.EjecutarConsulta(consulta);

                while (conexionDB.Lector.Read())
                {
                    Entidad_Donaciones entidad = new Entidad_Donaciones();
                    entidad = CargarCamposEntidad(entidad);
                    lista.Add(entidad);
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


        /// <summary>
        /// Must be called while conexionDB.Lector is on a row. It fills the entity field by field,
        /// turns NULL or empty contacts into "-", and clears each derived link to "" for them.
        /// </summary>
        private Entidad_Donaciones CargarCamposEntidad(Entidad_Donaciones entidad)
        {
            // The direct cast requires _ID to arrive as a 64-bit integer (SQL bigint); any other
            // type throws InvalidCastException.
            entidad.ID = (long)conexionDB.Lector["_ID"];
            entidad.Nombre = conexionDB.Lector["_Name"].ToString();

            // Only the ID comes from the row. BuscarLocalidadPorId then replaces the whole
            // Localidad, and the maps link below needs its municipality and province to be
            // non-null.
            entidad.Localidad.ID = Convert.ToInt64(conexionDB.Lector["_ID_Locality"]);
            entidad.Localidad = ubicacionDB.BuscarLocalidadPorId(entidad.Localidad);

            // The locality, municipality and province names are joined with ", " and escaped, so
            // spaces and accents become percent-encoded.
            entidad.Link_Ubicacion = "https://www.google.com/maps/search/" +
            Uri.EscapeDataString(entidad.Localidad.Descripcion + ", " + entidad.Localidad.Municipio.Descripcion + ", " + entidad.Localidad.Municipio.Provincia.Descripcion);


            entidad.Contacto.Contacto_1 = conexionDB.Lector["_Contact_1"] != DBNull.Value ? conexionDB.Lector["_Contact_1"].ToString() : "-";

            if (entidad.Contacto.Contacto_1 == "")
                entidad.Contacto.Contacto_1 = "-";

            //Algunos quieren que quite el 0 y otros no - deje el codigo para eso
            if(entidad.Contacto.Contacto_1.StartsWith("0"))
                entidad.Contacto.Contacto_1 = entidad.Contacto.Contacto_1.Substring(1);

            // After the leading zero is cut, a stored "0123" gives a link that ends in "123". A
            // "-" placeholder does not start with "0", so it still gets the prefix here and is
            // cleared on the next line.
            entidad.Link_WhatsApp = "https://wa.me/549" + entidad.Contacto.Contacto_1;
            if (entidad.Contacto.Contacto_1 == "-")
                entidad.Link_WhatsApp = "";
            


            entidad.Contacto.Contacto_2 = conexionDB.Lector["_Contact_2"] != DBNull.Value ? conexionDB.Lector["_Contact_2"].ToString() : "-";

            if (entidad.Contacto.Contacto_2 == "" )
                entidad.Contacto.Contacto_2 = "-";

            // The subject and the empty body are already percent-encoded; the address is inserted
            // as it is.
            entidad.Link_Mail = "mailto:" + entidad.Contacto.Contacto_2 + "?Subject=Consulta%20desde%20web%20Huellas%20Conectadas&Body=";
            if (entidad.Contacto.Contacto_2 == "-")
                entidad.Link_Mail = "";


            entidad.Contacto.Contacto_3 = conexionDB.Lector["_Contact_3"] != DBNull.Value ? conexionDB.Lector["_Contact_3"].ToString() : "-";

            if (entidad.Contacto.Contacto_3 == "" )
                entidad.Contacto.Contacto_3 = "-";

            // Contacts 3 and 4 are appended unescaped as the path after the site prefix.
            entidad.Link_Instagram = "https://www.instagram.com/" + entidad.Contacto.Contacto_3;
            if (entidad.Contacto.Contacto_3 == "-")
                entidad.Link_Instagram = "";


            entidad.Contacto.Contacto_4 = conexionDB.Lector["_Contact_4"] != DBNull.Value ? conexionDB.Lector["_Contact_4"].ToString() : "-";

            if (entidad.Contacto.Contacto_4 == "" )
                entidad.Contacto.Contacto_4 = "-";

            entidad.Link_Facebook = "https://www.facebook.com/" + entidad.Contacto.Contacto_4;
            if (entidad.Contacto.Contacto_4 == "-")
                entidad.Link_Facebook = "";


            // NULL becomes "#", and both "#" and "" start the fallback below.
            entidad.Link = conexionDB.Lector["_Link"] != DBNull.Value ? conexionDB.Lector["_Link"].ToString() : "#";
            if (entidad.Link == "#" || entidad.Link == "")
            {
                // The fallback order is Instagram, Facebook, WhatsApp, then mail. For example, if
                // only contact 2 is set, Link becomes the mailto link; with no contacts it stays
                // "#".
                if (entidad.Link_Instagram != "") entidad.Link = entidad.Link_Instagram;
                else if (entidad.Link_Facebook != "") entidad.Link = entidad.Link_Facebook;
                else if (entidad.Link_WhatsApp != "") entidad.Link = entidad.Link_WhatsApp;
                else if (entidad.Link_Mail != "") entidad.Link = entidad.Link_Mail;
                else entidad.Link = "#";
            }

            entidad.Descripcion = conexionDB.Lector["_Description"] != DBNull.Value ? conexionDB.Lector["_Description"].ToString() : "";
            // _Image has no NULL check; DBNull.ToString() gives "", so a row without an image gets
            // an empty link.
            entidad.Imagen.Link = conexionDB.Lector["_Image"].ToString();

            entidad.Fecha_Alta = Convert.ToDateTime(conexionDB.Lector["_Dischard_Date"]);
            // The cast requires _State to come back as a SQL bit; any other type throws
            // InvalidCastException.
            entidad.Estado = (bool)conexionDB.Lector["_State"];

            return entidad;
        }
    }
}
