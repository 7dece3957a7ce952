/*
 * Plain catalogue record; the tests expect active entries listed by Orden.
 */
namespace Dominio
{
    public class Edad_Mascota
    {
        public long ID { get; set; }
        public string Descripcion { get; set; }
        public int Orden { get; set; }
        public bool Estado { get; set; }
    }
}
