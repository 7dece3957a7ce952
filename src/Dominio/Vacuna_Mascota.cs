/*
 * Ties a text entry to an Especie_Mascota and a Mascota, and the constructor creates both. This
 * stays finite because a new Mascota starts with an empty Vacunas list.
 */
namespace Dominio
{
    public class Vacuna_Mascota
    {
        public long ID { get; set; }
        public string Descripcion { get; set; }
        public bool Estado { get; set; }
        public Especie_Mascota Especie_Mascota { get; set; }
        public Mascota Mascota { get; set; }

        public Vacuna_Mascota()
        {
            Especie_Mascota = new Especie_Mascota();
            Mascota = new Mascota();
        }
    }
}
