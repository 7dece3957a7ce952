/*
 * Tests Vacuna_MascotaDB for the vaccine catalog and the vaccines recorded for each pet. Catalog
 * tests check the list for each species and that each vaccine carries its species. Record tests
 * add vaccines by description to pets built with Perro, read them back, and delete them per pet.
 * The last test checks that a failed Agregar leaves the instance usable.
 */
using System.Collections.Generic;
using System.Linq;
using Dominio;
using Xunit;

namespace Negocio.Tests
{
    public class VacunasTests
    {
        private Vacuna_MascotaDB db = new Vacuna_MascotaDB();

        /// <summary>
        /// Especie is used without being created here, so a new Mascota already holds one. The
        /// vaccines carry only a Descripcion, with no ID.
        /// </summary>
        private static Mascota Perro(long id, params string[] vacunas)
        {
            var mascota = new Mascota { ID = id };
            mascota.Especie.ID = 1;
            mascota.Vacunas = vacunas.Select(v => new Vacuna_Mascota { Descripcion = v }).ToList();
            return mascota;
        }

        [Fact]
        public void ActivasDeCadaEspecieSinAcumular()
        {
            // Species 1 is listed first on the same instance, so the cat list below must not carry
            // dog vaccines.
            Assert.Equal(new[] { "Antirrábica", "Séxtuple" }, db.ListarActivasPorEspecie(new Especie_Mascota { ID = 1 }).Select(v => v.Descripcion));
            var deGato = db.ListarActivasPorEspecie(new Especie_Mascota { ID = 2 });
            Assert.Equal(new[] { "Antirrábica", "Triple felina" }, deGato.Select(v => v.Descripcion));
            Assert.All(deGato, v => Assert.Equal(2, v.Especie_Mascota.ID));
        }

        [Fact]
        public void CatalogoConLaEspecieDeCadaVacuna()
        {
            var catalogo = db.ListarPetVaccines();
            // 4 is two dog vaccines plus two cat vaccines; Antirrábica appears once for each
            // species.
            Assert.Equal(4, catalogo.Count);
            Assert.Equal("Gato", catalogo.Single(v => v.Descripcion == "Triple felina").Especie_Mascota.Descripcion);
            Assert.Equal("Perro", catalogo.Single(v => v.Descripcion == "Séxtuple").Especie_Mascota.Descripcion);
        }

        [Fact]
        public void RegistrarListarYEliminarLasDeUnaMascota()
        {
            Assert.True(db.Agregar(Perro(101, "Antirrábica", "Séxtuple")));
            Assert.True(db.Agregar(Perro(102, "Antirrábica")));

            var dadas = db.ListarPetsVaccinesPorMascota(new Mascota { ID = 101 }).Vacunas;
            Assert.Equal(new[] { "Antirrábica", "Séxtuple" }, dadas.Select(v => v.Descripcion).OrderBy(d => d));
            // Perro set no IDs, yet the vaccines read back carry IDs 1 and 2.
            Assert.Equal(new long[] { 1, 2 }, dadas.Select(v => v.ID).OrderBy(i => i));
            Assert.Contains(db.ListarPetsVaccines(), v => v.Mascota.ID == 102 && v.Descripcion == "Antirrábica");

            // Eliminar removes all of pet 101's vaccines, while pet 102 keeps its own.
            Assert.True(db.Eliminar(new Mascota { ID = 101 }));
            Assert.Empty(db.ListarPetsVaccinesPorMascota(new Mascota { ID = 101 }).Vacunas);
            Assert.NotEmpty(db.ListarPetsVaccinesPorMascota(new Mascota { ID = 102 }).Vacunas);
        }

        [Fact]
        public void UnaVacunaDesconocidaDaFalseYLaInstanciaSigueAndando()
        {
            // An unknown description makes Agregar return false; the same pet then succeeds on the
            // same instance.
            Assert.False(db.Agregar(Perro(103, "Desconocida")));
            Assert.True(db.Agregar(Perro(103, "Séxtuple")));
        }
    }
}
