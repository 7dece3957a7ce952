/*
 * Middle level between Localidad and Provincia. The constructor creates an empty Provincia so
 * nested ID assignments need no null check.
 */
namespace Dominio
{
    public class Municipio
    {
        public long ID { get; set; }
        public string Descripcion { get; set; }
        public bool Estado { get; set; }
        public Provincia Provincia { get; set; }

        public Municipio()
        {
            Provincia = new Provincia();
        }
    }
}
