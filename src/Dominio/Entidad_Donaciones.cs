/*
 * Holds a donation entity together with its location, contact and image. The tests expect the
 * reading methods to fill the Link_* strings from the stored contact values.
 */
using System;

namespace Dominio
{
    public class Entidad_Donaciones
    {
        public long ID { get; set; }
        public string Nombre { get; set; }
        public Localidad Localidad { get; set; }
        public Contacto Contacto { get; set; }
        public Imagen Imagen { get; set; }
        public string Link { get; set; }
        public string Descripcion { get; set; }
        public bool Estado { get; set; }
        public DateTime Fecha_Alta { get; set; }
        public string Link_Ubicacion { get; set; }
        public string Link_WhatsApp { get; set; }
        public string Link_Mail { get; set; }
        public string Link_Instagram { get; set; }
        public string Link_Facebook { get; set; }

        /// <summary>
        /// Creating the nested objects here lets callers set fields such as Localidad.ID or
        /// Contacto.Contacto_1 directly, as the example does, without a null check.
        /// </summary>
        public Entidad_Donaciones()
        {
            Localidad = new Localidad();
            Contacto = new Contacto();
            Imagen = new Imagen();
        }
    }
}
