/*
 * Holds four contact strings; the tests fill them with phone, mail, Instagram and Facebook.
 */
namespace Dominio
{
    public class Contacto
    {
        public string Contacto_1 { get; set; }
        public string Contacto_2 { get; set; }
        public string Contacto_3 { get; set; }
        public string Contacto_4 { get; set; }
    }
}
