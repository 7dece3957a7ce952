/*
 * Tests UsuarioDB against a shared database: adding, checking whether a user exists by ID,
 * updating, deactivating and listing. Each test builds users with a new GUID as ID, so rows from
 * other tests or earlier runs do not collide. No test deletes rows, so the tables keep growing
 * between runs.
 */
using System;
using System.Linq;
using Dominio;
using Xunit;

namespace Negocio.Tests
{
    public class UsuariosTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets its own UsuarioDB.
        /// </summary>
        private UsuarioDB db = new UsuarioDB();

        private Usuario Nuevo()
        {
            return new Usuario { ID = Guid.NewGuid().ToString(), Nombre = "Ana", Apellido = "Gómez", Email = "ana@localhost", Imagen = "ana.png" };
        }

        [Fact]
        public void RegistrarUnaSolaVezPorId()
        {
            var usuario = Nuevo();
            Assert.False(db.VerificarExistencia(usuario));
            Assert.True(db.Agregar(usuario));
            Assert.True(db.VerificarExistencia(usuario));
            // A second Agregar with the same ID returns false instead of throwing.
            Assert.False(db.Agregar(usuario));
        }

        [Fact]
        public void ActualizarDatosConComillas()
        {
            var usuario = Nuevo();
            db.Agregar(usuario);
            usuario.Nombre = "Sean";
            // The apostrophe checks that quote characters survive the update and the read back.
            usuario.Apellido = "O'Neil";
            usuario.Email = "sean@localhost";
            usuario.Imagen = "sean.png";
            Assert.True(db.ActualizarDatos(usuario));

            var leido = db.BuscarPorId(new Usuario { ID = usuario.ID });
            Assert.Equal(new[] { "Sean", "O'Neil", "sean@localhost", "sean.png" }, new[] { leido.Nombre, leido.Apellido, leido.Email, leido.Imagen });
        }

        [Fact]
        public void DarDeBajaLoQuitaDeLosActivosYLoMarcaInactivo()
        {
            var usuario = Nuevo();
            db.Agregar(usuario);
            // Deactivation is logical. The user leaves ListarActivos but stays in ListarTodos and
            // BuscarPorId with Estado false.
            Assert.True(db.Dar_de_Baja(usuario));

            Assert.DoesNotContain(db.ListarActivos(), u => u.ID == usuario.ID);
            Assert.False(db.ListarTodos().Single(u => u.ID == usuario.ID).Estado);
            Assert.False(db.BuscarPorId(usuario).Estado);
        }

        [Fact]
        public void ListarYBuscar()
        {
            var ana = Nuevo();
            var luis = Nuevo();
            luis.Nombre = "Luis";
            db.Agregar(ana);
            db.Agregar(luis);

            var activos = db.ListarActivos();
            Assert.Contains(activos, u => u.ID == ana.ID && u.Estado);
            Assert.Contains(activos, u => u.ID == luis.ID);
            // Users left by other tests may be present, so only "at least as many" is checked.
            Assert.True(db.ListarTodos().Count >= activos.Count);
            Assert.Equal("Luis", db.BuscarPorId(new Usuario { ID = luis.ID }).Nombre);
            // An unknown ID returns a Usuario whose ID is null, not a null reference.
            Assert.Null(db.BuscarPorId(new Usuario { ID = "no-existe" }).ID);
        }
    }
}
