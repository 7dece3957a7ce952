/*
 * Checks that each catalogue listing returns exactly the expected active descriptions in a fixed
 * order. Parallel test runs are turned off for the whole assembly, so tests sharing the one
 * database run one at a time.
 */
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Negocio.Tests
{
    public class CatalogosTests
    {
        [Fact]
        public void EdadesActivasEnSuOrden()
        {
            var edades = new Edad_MascotaDB().ListarActivos();
            // The second assert confirms that this order follows Orden, 1 to 3.
            Assert.Equal(new[] { "Cachorro", "Joven", "Adulto" }, edades.Select(e => e.Descripcion));
            Assert.Equal(new[] { 1, 2, 3 }, edades.Select(e => e.Orden));
        }

        [Fact]
        public void EspeciesActivasPorId()
        {
            Assert.Equal(new[] { "Perro", "Gato" }, new Especie_MascotaDB().ListarActivos().Select(e => e.Descripcion));
        }

        [Fact]
        public void SeccionesActivasPorId()
        {
            Assert.Equal(new[] { "Adopción", "Perdidos", "Encontrados" }, new Seccion_MascotaDB().ListarActivas().Select(s => s.Descripcion));
        }

        [Fact]
        public void SexosActivosPorDescripcion()
        {
            // Hembra comes before Macho in alphabetical order, which is the order this test
            // expects.
            Assert.Equal(new[] { "Hembra", "Macho" }, new Sexo_MascotaDB().ListarActivos().Select(s => s.Descripcion));
        }
    }
}
