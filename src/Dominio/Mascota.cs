/*
 * Links one Especie_Mascota with a list of Vacuna_Mascota. The constructor creates both, so
 * callers can add to Vacunas at once.
 */
using System.Collections.Generic;

namespace Dominio
{
    public class Mascota
    {
        public long ID { get; set; }
        public Especie_Mascota Especie { get; set; }
        public List<Vacuna_Mascota> Vacunas { get; set; }

        public Mascota()
        {
            Especie = new Especie_Mascota();
            Vacunas = new List<Vacuna_Mascota>();
        }
    }
}
