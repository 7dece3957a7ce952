/*
 * Location record whose constructor also creates a Municipio, which in turn creates its Provincia,
 * so the whole chain exists right after construction.
 */
namespace Dominio
{
    public class Localidad
    {
        public long ID { get; set; }
        public string Descripcion { get; set; }
        public bool Estado { get; set; }
        public Municipio Municipio { get; set; }

        public Localidad()
        {
            Municipio = new Municipio();
        }
    }
}
