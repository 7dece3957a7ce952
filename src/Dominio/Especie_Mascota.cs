/*
 * Catalogue record with ID, text and active flag; tests list Perro and Gato.
 */
namespace Dominio
{
    public class Especie_Mascota
    {
        public long ID { get; set; }
        public string Descripcion { get; set; }
        public bool Estado { get; set; }
    }
}
