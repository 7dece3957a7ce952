/*
 * Top level of the location chain, holding an ID, a text and an active flag.
 */
namespace Dominio
{
    public class Provincia
    {
        public long ID { get; set; }
        public string Descripcion { get; set; }
        public bool Estado { get; set; }
    }
}
