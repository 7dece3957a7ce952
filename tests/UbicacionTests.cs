/*
 * Checks UbicacionDB's location queries against a fixed data set of three active provinces, four
 * municipalities and six localities. Each item comes back with its parent chain filled in.
 * Assert.Equal compares sequences in order, so these tests also fix the order of each listing. One
 * instance reused for several queries must return a fresh list each time. A lookup with no
 * matching row must leave the passed object as it was.
 */
using System.Linq;
using Dominio;
using Xunit;

namespace Negocio.Tests
{
    public class UbicacionTests
    {
        [Fact]
        public void ProvinciasPorNombre()
        {
            Assert.Equal(new[] { "Buenos Aires", "Córdoba", "Santa Fe" }, new UbicacionDB().ListarProvinciasActivas().Select(p => p.Descripcion));
        }

        [Fact]
        public void MunicipiosConSuProvincia()
        {
            var todos = new UbicacionDB().ListarMunicipiosActivos();
            Assert.Equal(4, todos.Count);
            Assert.Equal("Santa Fe", todos.Single(m => m.Descripcion == "Rosario").Provincia.Descripcion);

            // Only the ID is set. Province 2 is the one whose municipalities are San Isidro and
            // Tigre.
            var deBuenosAires = new UbicacionDB().ListarMunicipiosActivosPorProvincia(new Provincia { ID = 2 });
            Assert.Equal(new[] { "San Isidro", "Tigre" }, deBuenosAires.Select(m => m.Descripcion));
            Assert.All(deBuenosAires, m => Assert.Equal("Buenos Aires", m.Provincia.Descripcion));
        }

        [Fact]
        public void LocalidadesConMunicipioYProvincia()
        {
            var todas = new UbicacionDB().ListarLocalidadesActivas();
            Assert.Equal(6, todas.Count);
            var beccar = todas.Single(l => l.Descripcion == "Beccar");
            Assert.Equal("San Isidro", beccar.Municipio.Descripcion);
            Assert.Equal("Buenos Aires", beccar.Municipio.Provincia.Descripcion);

            var deTigre = new UbicacionDB().ListarLocalidadesActivasPorMunicipio(new Municipio { ID = 2 });
            Assert.Equal(new[] { "Benavídez", "Don Torcuato" }, deTigre.Select(l => l.Descripcion));
        }

        [Fact]
        public void ListarDosVecesEnLaMismaInstanciaNoAcumula()
        {
            var ubicacion = new UbicacionDB();
            // Getting 3 on both calls shows the instance does not add to a list left over from the
            // previous call.
            Assert.Equal(3, ubicacion.ListarProvinciasActivas().Count);
            Assert.Equal(3, ubicacion.ListarProvinciasActivas().Count);
            // The result is discarded; this call only loads Buenos Aires municipalities first, so
            // the next call for province 1 must return Rosario alone.
            ubicacion.ListarMunicipiosActivosPorProvincia(new Provincia { ID = 2 });
            Assert.Equal(new[] { "Rosario" }, ubicacion.ListarMunicipiosActivosPorProvincia(new Provincia { ID = 1 }).Select(m => m.Descripcion));
            // Loads Tigre's localities first, so the query for municipality 4 must drop them and
            // return only Córdoba.
            ubicacion.ListarLocalidadesActivasPorMunicipio(new Municipio { ID = 2 });
            Assert.Equal(new[] { "Córdoba" }, ubicacion.ListarLocalidadesActivasPorMunicipio(new Municipio { ID = 4 }).Select(l => l.Descripcion));
        }

        [Fact]
        public void BuscarLocalidadLlenaLaCadenaYSinFilaNoLaToca()
        {
            var ubicacion = new UbicacionDB();
            var martinez = ubicacion.BuscarLocalidadPorId(new Localidad { ID = 4 });
            Assert.Equal("Martínez", martinez.Descripcion);
            Assert.Equal("San Isidro", martinez.Municipio.Descripcion);
            Assert.Equal("Buenos Aires", martinez.Municipio.Provincia.Descripcion);

            // ID 999 has no row; the preset Descripcion comes back unchanged. Municipio is not
            // null even then, because reading its Descripcion does not throw, but that Descripcion
            // stays null.
            var inexistente = ubicacion.BuscarLocalidadPorId(new Localidad { ID = 999, Descripcion = "sin cambios" });
            Assert.Equal("sin cambios", inexistente.Descripcion);
            Assert.Null(inexistente.Municipio.Descripcion);
        }
    }
}
