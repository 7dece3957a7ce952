/*
 * Tests the application's mail sending end to end. Each test sends through AplicacionWeb, then
 * reads the saved messages back from the mailbox directory and checks headers, bodies and
 * attachments. Every subject ends in a new GUID, so Recibido finds exactly one file even when
 * earlier runs left messages there.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Negocio.Tests
{
    public class MailTests
    {
        private static readonly AplicacionWeb aplicacion = AplicacionWeb.Crear();
        // Where the SMTP stand-in saves what it receives (stubs/correo, from tests/bin/web/bin).
        private static readonly string buzon = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/correo");

        private static string Recibido(string asunto)
        {
            // Single throws when no saved message has this subject or when more than one does, so
            // the test fails both when the mail never arrives and when a subject repeats.
            return Directory.GetFiles(buzon).Select(File.ReadAllText).Single(m => m.Contains("Subject: " + asunto));
        }

        [Fact]
        public void EnviarLlegaConRemitenteDestinoAsuntoYCuerpo()
        {
            string asunto = "Consulta " + Guid.NewGuid();
            // Both an HTML and a plain-text body are passed, and the checks below expect both to
            // appear in the saved message.
            Assert.True(aplicacion.Enviar("vecino@localhost", asunto, "<p>Quiero adoptar</p>", "Quiero adoptar, en texto"));

            string mail = Recibido(asunto);
            Assert.Contains("From: \"Huellas Conectadas\" <huellas@localhost>", mail);
            Assert.Contains("To: vecino@localhost", mail);
            Assert.Contains("<p>Quiero adoptar</p>", mail);
            Assert.Contains("Quiero adoptar, en texto", mail);
        }

        [Fact]
        public void EnviarConAdjuntoLoLlevaYSinDestinoDaFalse()
        {
            string asunto = "Adjunto " + Guid.NewGuid();
            Assert.True(aplicacion.EnviarConAdjunto("vecino@localhost", asunto, "<p>Va la planilla</p>", "planilla.txt", "una planilla"));
            string mail = Recibido(asunto);
            Assert.Contains("planilla.txt", mail);
            // The attachment is compared in its Base64 form, since that is how it appears in the
            // raw message.
            Assert.Contains(Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes("una planilla")), mail);

            // An empty recipient makes EnviarConAdjunto return false rather than throw.
            Assert.False(aplicacion.EnviarConAdjunto("", "Sin destino", "<p>nada</p>", "nada.txt", "nada"));
        }

        [Fact]
        public void ElRemitenteEsElConfigurado()
        {
            Assert.Equal("huellas@localhost", aplicacion.Remitente());
        }
    }
}
