/*
 * Builds and sends a single email through SmtpClient, using the system.net/mailSettings section of
 * the web configuration. A constructor reads the sender, credentials, port and host. armarCorreo
 * sets the recipient, subject and body. enviarEmail or enviarEmailConAdjuntos then sends the
 * message and disposes both it and the client, so each instance serves one send.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Configuration;
using System.Net;
using System.Net.Mail;


using System.Web;
using System.Web.Configuration;
using System.Net.Mime;

namespace Negocio
{
    public class MailSent
    {
        /// <summary>
        /// The message is built up across calls; each armarCorreo adds another recipient rather
        /// than replacing the earlier one.
        /// </summary>
        MailMessage email = new MailMessage();
        SmtpClient server;


        public MailSent()
        {
            // Finds the configuration through the hosting environment's virtual path, so this
            // constructor does not need a current HTTP request.
            System.Net.Configuration.MailSettingsSectionGroup config = (System.Net.Configuration.MailSettingsSectionGroup)System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration(System.Web.Hosting.HostingEnvironment.ApplicationVirtualPath).GetSectionGroup("system.net/mailSettings");
            // The configured From address is the sender, with the configured user name as its
            // display name.
            email.From = new MailAddress(config.Smtp.From, config.Smtp.Network.UserName, System.Text.Encoding.UTF8);

            email.Priority = MailPriority.Normal;
            email.IsBodyHtml = true;

            // Exceptions while setting up the client are caught and discarded, so a bad setting
            // only shows up later, when sending.
            try
            {
                server = new SmtpClient();
                // The configured From address also serves as the login name.
                server.Credentials = new NetworkCredential(config.Smtp.From, config.Smtp.Network.Password); //Usuario y Contraseña de Email
                server.EnableSsl = true;
                server.Port = config.Smtp.Network.Port;
                server.Host = config.Smtp.Network.Host; //para exchange puede ser mail.midominio.com o smtp-mail.outlook.com
            }
            catch (Exception error)
            {
                error.Message.ToString();
            }

        }

        /// <summary>
        /// Finds the configuration through HttpContext.Current, so this overload must run during a
        /// web request.
        /// </summary>
        public MailSent(string texto)
        {
            System.Net.Configuration.MailSettingsSectionGroup config = (System.Net.Configuration.MailSettingsSectionGroup)System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration(HttpContext.Current.Request.ApplicationPath).GetSectionGroup("system.net/mailSettings");

            email.From = new MailAddress(config.Smtp.From, config.Smtp.Network.UserName, System.Text.Encoding.UTF8);

            email.Priority = MailPriority.Normal;
            email.IsBodyHtml = true;

            try
            {
                server = new SmtpClient();
                server.Credentials = new NetworkCredential(config.Smtp.From, config.Smtp.Network.Password); //Usuario y Contraseña de Email
                server.EnableSsl = true;
                server.Port = config.Smtp.Network.Port;
                server.Host = config.Smtp.Network.Host; //para exchange puede ser mail.midominio.com o smtp-mail.outlook.com
            }
            catch (Exception error)
            {
                error.Message.ToString();
            }
        }

        public void MailBodyIsHtml(Boolean bandera)
        {
            email.IsBodyHtml = bandera;
        }
        public void AgregarAlternateView(AlternateView view)
        {
            email.AlternateViews.Add(view);
        }

        public void armarCorreo(String mailDestino, String asunto, String cuerpo)
        {
            email.To.Add(mailDestino); //Cuenta de correo a quien se le envia el mensaje
            email.Subject = asunto; // el asunto;
            email.Body = cuerpo;// Setear en el bool el IsBodyHmtl a TRUE;
        }

        public void armarCorreo(String mailDestino, String asunto)
        {
            email.To.Add(mailDestino); //Cuenta de correo a quien se le envia el mensaje
            email.Subject = asunto; // el asunto;
        }

        public Boolean enviarEmail()
        {
            try
            {
                // Any send failure is reported as false rather than as an exception.
                server.Send(email);
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                // Both objects are disposed even after a success, so the instance cannot send
                // again; disposing the message also disposes its attachments and alternate views.
                email.Dispose();
                server.Dispose();
            }
        }

        public Boolean enviarEmailConAdjuntos(String mailDestino, String asunto, String cuerpo, List<Attachment> listaAdjuntos)
        {
            Boolean valor = false;
            // Reads the configuration again and resets From; the returned address is not used
            // here, and the call needs HttpContext.Current.
            ObtenerMailDestino();

            try
            {
                // Inside the try, so an empty destination gives false instead of throwing.
                this.armarCorreo(mailDestino, asunto, cuerpo);
                email.IsBodyHtml = true;

                // Attachments added here are disposed with the message in the finally block, so
                // the caller's list cannot be sent again.
                foreach (var adjunto in listaAdjuntos)
                {
                    this.email.Attachments.Add(adjunto);
                }
                //si en algun momento hay que mandarle mail interno a usuario en el registro U otra cosa, usar este if
                if (mailDestino != "")
                {
                    server.Send(this.email);
                    valor = true;
                }
                else
                {
                    valor = false;
                }
                return valor;
            }
            catch
            {
                valor = false;
                return valor;
            }
            finally
            {
                this.email.Dispose();
                this.server.Dispose();
            }
        }
        /// <summary>
        /// Returns the configured sender address and, as a side effect, sets it again as the
        /// message's From.
        /// </summary>
        public string ObtenerMailDestino()
        {

            System.Net.Configuration.MailSettingsSectionGroup config = (System.Net.Configuration.MailSettingsSectionGroup)System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration(HttpContext.Current.Request.ApplicationPath).GetSectionGroup("system.net/mailSettings");

            email.From = new MailAddress(config.Smtp.From, config.Smtp.Network.UserName, System.Text.Encoding.UTF8);

            return config.Smtp.From;

        }

    }
}
