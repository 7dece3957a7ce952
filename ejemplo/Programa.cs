/*
 * Runs the library from inside a hosted ASP.NET domain. Main builds the host and calls Mostrar on
 * the object it returns, so all of Mostrar's work runs in that domain. Mostrar does four things in
 * order: it lists the active provinces, registers one entity, lists the active entities with the
 * links derived for them, and then sends a mail announcing the new entity.
 */
using System;
using System.IO;
using System.Web.Hosting;
using Dominio;
using Negocio;

namespace Ejemplo
{
    /// <summary>
    /// Uses the library as a page of the site would, inside an ASP.NET application domain whose
    /// folder (this one) holds the Web.config. Needs the stand-ins started by stubs/iniciar.sh.
    /// </summary>
    public class Programa : MarshalByRefObject
    {
        public static void Main()
        {
            string carpeta = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
            // The host is rooted at the parent of the build output folder and mapped to "/". It
            // returns a proxy across domains, which is why Programa derives from
            // MarshalByRefObject.
            Programa pagina = (Programa)ApplicationHost.CreateApplicationHost(typeof(Programa), "/", carpeta);
            pagina.Mostrar();
        }

        public void Mostrar()
        {
            Console.WriteLine("Provincias:");
            foreach (Provincia provincia in new UbicacionDB().ListarProvinciasActivas())
                Console.WriteLine("  " + provincia.ID + " " + provincia.Descripcion);

            Entidad_DonacionesDB entidadDB = new Entidad_DonacionesDB();
            Entidad_Donaciones entidad = new Entidad_Donaciones();
            entidad.Nombre = "Refugio Huellitas";
            entidad.Descripcion = "Recibe alimento y mantas";
            // Only the ID is set. The nested Localidad already exists because the
            // Entidad_Donaciones constructor created it.
            entidad.Localidad.ID = 2;
            entidad.Contacto.Contacto_1 = "01144556677";
            entidad.Contacto.Contacto_2 = "huellitas@localhost";
            entidad.Contacto.Contacto_3 = "huellitas";
            entidad.Contacto.Contacto_4 = "";
            entidad.Estado = true;
            // Agregar's result replaces entidad, so the ID printed below and the name used in the
            // mail both come from what Agregar returned.
            entidad = entidadDB.Agregar(entidad);
            Console.WriteLine("Entidad registrada con ID " + entidad.ID);

            Console.WriteLine("Entidades activas:");
            foreach (Entidad_Donaciones activa in entidadDB.ListarActivasFront())
            {
                Console.WriteLine("  " + activa.ID + " " + activa.Nombre + " (" + activa.Localidad.Descripcion + "): " + activa.Link);
                Console.WriteLine("    mapa " + activa.Link_Ubicacion);
                Console.WriteLine("    WhatsApp " + activa.Link_WhatsApp + " | mail " + activa.Link_Mail);
                Console.WriteLine("    Instagram " + activa.Link_Instagram + " | Facebook " + activa.Link_Facebook);
            }

            MailSent mail = new MailSent();
            mail.armarCorreo("contacto@localhost", "Nueva entidad: " + entidad.Nombre, "<p>Se registró <b>" + entidad.Nombre + "</b>.</p>");
            Console.WriteLine("Mail enviado: " + mail.enviarEmail());
        }
    }
}
