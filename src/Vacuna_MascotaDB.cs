/*
 * Reads and writes vaccine data: the vaccines defined for each pet species, and the links between
 * individual pets and their vaccines. Queries are built as SQL text, with numeric IDs appended
 * unquoted via ToString and descriptions passed through Escapar. Each method executes through the
 * shared ConexionDB, copies rows out of its Lector, and closes the connection in finally. Read
 * methods rethrow failures, while Agregar and Eliminar report them as a bool. The catalogue reads
 * fill Especie_Mascota on each Vacuna_Mascota, while the per-pet reads fill Mascota.ID instead.
 */
using System;
using System.Collections.Generic;
using Dominio;

namespace Negocio
{
    public class Vacuna_MascotaDB
    {
        ConexionDB conexionDB = new ConexionDB();
        /// <summary>
        /// Each call to ListarActivasPorEspecie fills a new list here.
        /// </summary>
        List<Vacuna_Mascota> ListaVacunas = new List<Vacuna_Mascota>();

        /// <summary>
        /// Doubles each single quote so a description stays inside its quoted SQL literal, for
        /// example O'Brien becomes O''Brien; null stays null.
        /// </summary>
        private static string Escapar(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }

        public List<Vacuna_Mascota> ListarActivasPorEspecie(Especie_Mascota especie)
        {
            try
            {
                // Because a fresh list is assigned before the query, a list returned by an earlier
                // call is left unchanged by this one.
                ListaVacunas = new List<Vacuna_Mascota>();
                // Rows must be active and belong to the given species; especie.ID is numeric, so
                // it is appended without quotes.
                string query = "select * from Pet_Vaccines where _State = 1 and _ID_Pet_Type = " + especie.ID.ToString();
                conexionDB.EjecutarConsulta(query);

                while (conexionDB.Lector.Read())
                {
                    Vacuna_Mascota vacuna = new Vacuna_Mascota();

                    vacuna.ID = Convert.ToInt64(conexionDB.Lector["_ID"]);
                    vacuna.Descripcion = conexionDB.Lector["_Description"].ToString();
                    // Writing through vacuna.Especie_Mascota needs the Vacuna_Mascota constructor
                    // to have supplied that object, otherwise this line throws; only its ID is
                    // filled here, not its description.
                    vacuna.Especie_Mascota.ID = Convert.ToInt64(conexionDB.Lector["_ID_Pet_Type"]);
                    vacuna.Estado = true;

                    ListaVacunas.Add(vacuna);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                conexionDB.CerrarConexion();
            }

            // Reached only when the query succeeded, after finally has already closed the
            // connection.
            return ListaVacunas;
        }

        public List<Vacuna_Mascota> ListarPetVaccines()
        {
            List<Vacuna_Mascota> lista = new List<Vacuna_Mascota>();

            try
            {
                // Unlike Pet_Vaccines above, this source also supplies the species description; no
                // _State filter is applied, yet every vaccine is marked active.
                string query = "select * from Pet_Vaccines_List";
                conexionDB.EjecutarConsulta(query);

                while (conexionDB.Lector.Read())
                {
                    Vacuna_Mascota vacuna = new Vacuna_Mascota();

                    vacuna.ID = Convert.ToInt64(conexionDB.Lector["_ID"]);
                    vacuna.Descripcion = conexionDB.Lector["_Description"].ToString();
                    vacuna.Especie_Mascota.ID = Convert.ToInt64(conexionDB.Lector["_ID_Pet_Type"]);
                    vacuna.Especie_Mascota.Descripcion = conexionDB.Lector["_Description_Pet_Type"].ToString();
                    vacuna.Estado = true;

                    lista.Add(vacuna);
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

        public List<Vacuna_Mascota> ListarPetsVaccines()
        {
            List<Vacuna_Mascota> lista = new List<Vacuna_Mascota>();

            try
            {
                string query = "select * from Pets_Vaccines_List";
                conexionDB.EjecutarConsulta(query);

                while (conexionDB.Lector.Read())
                {
                    Vacuna_Mascota vacuna = new Vacuna_Mascota();

                    // Here each row is a pet-vaccine link: the vaccine ID comes from _ID_Vaccine
                    // and the pet from _ID_Pet, while Especie_Mascota is left as constructed.
                    vacuna.ID = Convert.ToInt64(conexionDB.Lector["_ID_Vaccine"]);
                    vacuna.Mascota.ID = Convert.ToInt64(conexionDB.Lector["_ID_Pet"]);
                    vacuna.Descripcion = conexionDB.Lector["_Vaccine_Description"].ToString();
                    vacuna.Estado = true;

                    lista.Add(vacuna);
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

        public Mascota ListarPetsVaccinesPorMascota(Mascota mascota)
        {
            try
            {
                // Reads the same columns as ListarPetsVaccines, restricted to a single pet.
                string query = "select * from Pets_Vaccines_List where _ID_Pet = " + mascota.ID.ToString();
                conexionDB.EjecutarConsulta(query);

                while (conexionDB.Lector.Read())
                {
                    Vacuna_Mascota vacuna = new Vacuna_Mascota();

                    vacuna.ID = Convert.ToInt64(conexionDB.Lector["_ID_Vaccine"]);
                    vacuna.Mascota.ID = Convert.ToInt64(conexionDB.Lector["_ID_Pet"]);
                    vacuna.Descripcion = conexionDB.Lector["_Vaccine_Description"].ToString();
                    vacuna.Estado = true;

                    // Rows are appended to mascota.Vacunas without clearing it first, so calling
                    // this twice on the same object lists each vaccine twice; the same mascota
                    // instance is returned.
                    mascota.Vacunas.Add(vacuna);
                }

                return mascota;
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

        public bool Agregar(Mascota mascota)
        {
            try
            {
                // One insert per vaccine; vacuna.ID is not used, and the subquery instead finds
                // the vaccine by description and the pet's species, so no match gives NULL and
                // more than one match makes the subquery fail and the method return false.
                foreach (Vacuna_Mascota vacuna in mascota.Vacunas)
                {
                    string query = "insert into Pets_Vaccines (_ID_Pet, _ID_Pet_Vaccines) " +
                        "values(" + mascota.ID.ToString() + ", (select _ID from Pet_Vaccines where _Description = '" + Escapar(vacuna.Descripcion) + "' and _ID_Pet_Type = " + mascota.Especie.ID.ToString() + "))";
                    conexionDB.EjecutarConsulta(query);
                    // Closes after each insert, so every EjecutarConsulta in the loop starts from
                    // a closed connection, as in the other methods.
                    conexionDB.CerrarConexion();
                }

                return true;
            }
            catch
            {
                // A failure part-way leaves the earlier inserts in place; there is no transaction.
                return false;
            }
            finally
            {
                // Also runs after an early return; on success the loop has already closed the
                // connection.
                conexionDB.CerrarConexion();
            }
        }

        public bool Eliminar(Mascota mascota)
        {
            try
            {
                // Removes every vaccine link of this pet while leaving the Pet_Vaccines catalogue
                // untouched.
                string query = "delete Pets_Vaccines where _ID_Pet = " + mascota.ID.ToString();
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
}
