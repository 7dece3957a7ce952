/*
 * Plain user record. Unlike the other records, its ID is a string, and Imagen is a string rather
 * than an Imagen object.
 */
namespace Dominio
{
    public class Usuario
    {
        public string ID { get; set; }
        public string Nombre { get; set; }
        public string Apellido { get; set; }
        public string Email { get; set; }
        public string Imagen { get; set; }
        public bool Estado { get; set; }
    }
}
