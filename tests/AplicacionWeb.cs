/*
 * Crear starts an ASP.NET host over the parent folder of the build output and returns a proxy to
 * an instance living in that domain. Each public method builds a MailSent there, and only its bool
 * or string result crosses back to the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace Negocio.Tests
{
    /// <summary>
    /// Runs MailSent inside an ASP.NET application domain whose folder holds the Web.config, as
    /// a page of the site would; the constructor taking texto also needs a current request.
    /// </summary>
    public class AplicacionWeb : MarshalByRefObject
    {
        public static AplicacionWeb Crear()
        {
            string carpeta = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
            return (AplicacionWeb)ApplicationHost.CreateApplicationHost(typeof(AplicacionWeb), "/", carpeta);
        }

        public bool Enviar(string destino, string asunto, string cuerpo, string textoAlternativo)
        {
            MailSent mail = new MailSent();
            mail.armarCorreo(destino, asunto, cuerpo);
            mail.MailBodyIsHtml(true);
            // The plain-text view is encoded as ASCII, so textoAlternativo is sent alongside the
            // HTML body as a second representation.
            mail.AgregarAlternateView(AlternateView.CreateAlternateViewFromString(textoAlternativo, Encoding.ASCII, "text/plain"));
            return mail.enviarEmail();
        }

        public bool EnviarConAdjunto(string destino, string asunto, string cuerpo, string nombreAdjunto, string contenidoAdjunto)
        {
            Solicitud();
            // The attachment content is written as ASCII into a memory stream, and nombreAdjunto
            // becomes the attachment's name.
            var adjunto = new Attachment(new MemoryStream(Encoding.ASCII.GetBytes(contenidoAdjunto)), nombreAdjunto);
            return new MailSent("").enviarEmailConAdjuntos(destino, asunto, cuerpo, new List<Attachment> { adjunto });
        }

        public string Remitente()
        {
            Solicitud();
            return new MailSent("").ObtenerMailDestino();
        }

        private static void Solicitud()
        {
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
        }
    }
}
