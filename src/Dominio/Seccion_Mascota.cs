/*
 * Catalogue record like the others, except that its ID is an int rather than a long.
 */
namespace Dominio
{
    public class Seccion_Mascota
    {
        public int ID { get; set; }
        public string Descripcion { get; set; }
        public bool Estado { get; set; }
    }
}
