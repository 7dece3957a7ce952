/*
 * Exercises Entidad_DonacionesDB end to end. Registrar inserts an entity in locality 4 with four
 * contact values, and Buscar reads it back by ID, so each test checks what the reading side
 * derives from what was stored. The tests cover the generated links, a failing insert, the
 * empty-contact fallbacks, full updates, logical deletion and the order of the three listings.
 * Rows are added and never removed, so the assertions look for each test's own IDs rather than
 * counts.
 */
using System;
using System.Linq;
using System.Threading;
using Dominio;
using Xunit;

namespace Negocio.Tests
{
    public class EntidadesTests
    {
        /// <summary>
        /// xUnit creates a new EntidadesTests, and with it a new db, for each test.
        /// </summary>
        private Entidad_DonacionesDB db = new Entidad_DonacionesDB();

        private Entidad_Donaciones Registrar(string nombre, string telefono, string mail, string instagram, string facebook)
        {
            var entidad = new Entidad_Donaciones { Nombre = nombre, Descripcion = "Refugio de " + nombre, Estado = true };
            // The test below expects locality 4 to read back in the map link as Martínez, San
            // Isidro, Buenos Aires.
            entidad.Localidad.ID = 4;
            // This replaces the constructor's Contacto, mapping the phone, mail, Instagram and
            // Facebook parameters to Contacto_1 through Contacto_4 in that order.
            entidad.Contacto = new Contacto { Contacto_1 = telefono, Contacto_2 = mail, Contacto_3 = instagram, Contacto_4 = facebook };
            return db.Agregar(entidad);
        }

        private Entidad_Donaciones Buscar(long id)
        {
            // Only the probe's ID is set; its other fields keep the constructor's defaults.
            return db.BuscarPorId(new Entidad_Donaciones { ID = id });
        }

        [Fact]
        public void RegistrarConImagenYMostrarConSusLinks()
        {
            var entidad = Registrar("Patitas", "01122334455", "patitas@localhost", "patitas", "patitasfb");
            Assert.True(entidad.ID > 0);
            entidad.Imagen.Link = "patitas.png";
            db.AgregarImagen(entidad);

            var leida = Buscar(entidad.ID);
            Assert.Equal("Patitas", leida.Nombre);
            Assert.Equal("Refugio de Patitas", leida.Descripcion);
            Assert.Equal("patitas.png", leida.Imagen.Link);
            Assert.True(leida.Estado);
            // Fecha_Alta must be set at insert time to about now, within a minute either way.
            Assert.InRange(leida.Fecha_Alta, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            // The expected link is locality, municipality and province joined by ", " and
            // URL-encoded: í becomes %C3%AD as UTF-8, and ", " becomes %2C%20.
            Assert.Equal("https://www.google.com/maps/search/Mart%C3%ADnez%2C%20San%20Isidro%2C%20Buenos%20Aires", leida.Link_Ubicacion);
            // Worked example: 01122334455 loses its leading 0 and gains 549, giving
            // wa.me/5491122334455.
            Assert.Equal("https://wa.me/5491122334455", leida.Link_WhatsApp);
            // The mail link carries a fixed encoded subject and an empty Body.
            Assert.Equal("mailto:patitas@localhost?Subject=Consulta%20desde%20web%20Huellas%20Conectadas&Body=", leida.Link_Mail);
            Assert.Equal("https://www.instagram.com/patitas", leida.Link_Instagram);
            Assert.Equal("https://www.facebook.com/patitasfb", leida.Link_Facebook);
            // With every contact filled, Link is expected to equal the Instagram link rather than
            // the WhatsApp or mail link.
            Assert.Equal(leida.Link_Instagram, leida.Link);
        }

        [Fact]
        public void RegistrarSinNombreFallaEnVezDeDevolverlaComoGuardada()
        {
            // ThrowsAny accepts any exception type, so the test passes whichever layer raises the
            // error.
            Assert.ThrowsAny<Exception>(() => Registrar(null, "666", "", "", ""));
        }

        [Fact]
        public void SinContactosElLinkEsNumeralYConUnoSoloEsEse()
        {
            var sinContactos = Buscar(Registrar("Sin contactos", "", "", "", "").ID);
            // With all four contacts empty, Link falls back to "#", Contacto_1 reads back as "-",
            // and the four derived links are empty strings.
            Assert.Equal("#", sinContactos.Link);
            Assert.Equal("-", sinContactos.Contacto.Contacto_1);
            Assert.Equal("", sinContactos.Link_WhatsApp + sinContactos.Link_Mail + sinContactos.Link_Instagram + sinContactos.Link_Facebook);

            // With only a mail given, Link is expected to be that mail link.
            Assert.Equal("mailto:solo@localhost?Subject=Consulta%20desde%20web%20Huellas%20Conectadas&Body=", Buscar(Registrar("Solo mail", "", "solo@localhost", "", "").ID).Link);
        }

        [Fact]
        public void ModificarCambiaCadaColumna()
        {
            var entidad = Buscar(Registrar("Antes", "111", "antes@localhost", "antes", "antes").ID);
            entidad.Nombre = "Después";
            entidad.Descripcion = "Nueva descripción";
            entidad.Imagen.Link = "nueva.png";
            // Only the ID is set; reading back must resolve locality 1 to Rosario.
            entidad.Localidad = new Localidad { ID = 1 };
            entidad.Contacto = new Contacto { Contacto_1 = "222", Contacto_2 = "despues@localhost", Contacto_3 = "despues", Contacto_4 = "despuesfb" };
            // Link is set directly, so Modificar is expected to store it as given rather than
            // derive it from the contacts.
            entidad.Link = "https://despues.example";
            entidad.Estado = false;
            Assert.True(db.Modificar(entidad));

            var leida = Buscar(entidad.ID);
            Assert.Equal("Después", leida.Nombre);
            Assert.Equal("Nueva descripción", leida.Descripcion);
            Assert.Equal("nueva.png", leida.Imagen.Link);
            Assert.Equal("Rosario", leida.Localidad.Descripcion);
            Assert.Equal(new[] { "222", "despues@localhost", "despues", "despuesfb" },
                new[] { leida.Contacto.Contacto_1, leida.Contacto.Contacto_2, leida.Contacto.Contacto_3, leida.Contacto.Contacto_4 });
            Assert.Equal("https://despues.example", leida.Link);
            Assert.False(leida.Estado);
        }

        [Fact]
        public void BajaLogicaLaDejaInactivaPeroListada()
        {
            var entidad = Registrar("Dada de baja", "333", "", "", "");
            Assert.True(db.BajaLogica(entidad));

            Assert.False(Buscar(entidad.ID).Estado);
            // After a logical delete, the row still appears in ListarTodas with Estado false, but
            // ListarActivasFront leaves it out.
            Assert.Contains(db.ListarTodas(), e => e.ID == entidad.ID && !e.Estado);
            Assert.DoesNotContain(db.ListarActivasFront(), e => e.ID == entidad.ID);
        }

        [Fact]
        public void ListarPorFechaPorNombreYSoloActivas()
        {
            var zeta = Registrar("Zeta", "444", "", "", "");
            // The pause gives Alfa a later Fecha_Alta than Zeta, which the ordering check below
            // relies on.
            Thread.Sleep(20);
            var alfa = Registrar("Alfa", "555", "", "", "");
            db.BajaLogica(alfa);

            var ids = db.ListarTodas().Select(e => e.ID).ToList();
            // Alfa was registered later yet must come first, so ListarTodas is expected to put the
            // newest entities first.
            Assert.True(ids.IndexOf(alfa.ID) < ids.IndexOf(zeta.ID));

            var porNombre = db.ListarActivasBack();
            // Alfa was logically deleted above, yet it must still appear in this listing.
            Assert.Contains(porNombre, e => e.ID == alfa.ID);
            // The names must already be in ordinal order, which puts Alfa ahead of Zeta.
            Assert.Equal(porNombre.Select(e => e.Nombre).OrderBy(n => n, StringComparer.Ordinal), porNombre.Select(e => e.Nombre));

            var activas = db.ListarActivasFront();
            Assert.Contains(activas, e => e.ID == zeta.ID);
            // Every entity ListarActivasFront returns must be active, and the next check expects
            // the names in ordinal order.
            Assert.All(activas, e => Assert.True(e.Estado));
            Assert.Equal(activas.Select(e => e.Nombre).OrderBy(n => n, StringComparer.Ordinal), activas.Select(e => e.Nombre));
        }
    }
}
