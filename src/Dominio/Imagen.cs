/*
 * Holds one link string; the tests store an image file name there.
 */
namespace Dominio
{
    public class Imagen
    {
        public string Link { get; set; }
    }
}
