/*
 * Catalogue record with a long ID, a text and an active flag.
 */
namespace Dominio
{
    public class Sexo_Mascota
    {
        public long ID { get; set; }
        public string Descripcion { get; set; }
        public bool Estado { get; set; }
    }
}
