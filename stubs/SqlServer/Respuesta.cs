// Part of the SQL Server stand-in (see Programa.cs): writes the TDS tokens of one reply and sends
// them in packets of the negotiated size.
using System;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStub
{
    public class Respuesta
    {
        // Tipos con los que se describen las columnas del resultado.
        public const byte BIGINT = 1, INT = 2, BIT = 3, DATETIME = 4, NVARCHAR = 5;
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private MemoryStream datos = new MemoryStream();
        public BinaryWriter W { get; private set; }

        public Respuesta()
        {
            W = new BinaryWriter(datos, Encoding.Unicode);
        }

        public void BVarChar(string texto)
        {
            W.Write((byte)texto.Length);
            W.Write(Encoding.Unicode.GetBytes(texto));
        }

        public void UsVarChar(string texto)
        {
            W.Write((ushort)texto.Length);
            W.Write(Encoding.Unicode.GetBytes(texto));
        }

        // Token con largo USHORT delante de su cuerpo.
        public void Token(byte tipo, Action<Respuesta> cuerpo)
        {
            Respuesta interior = new Respuesta();
            cuerpo(interior);
            byte[] bytes = interior.datos.ToArray();
            W.Write(tipo);
            W.Write((ushort)bytes.Length);
            W.Write(bytes);
        }

        public void EnvChange(byte tipo, string nuevo, string anterior)
        {
            Token(0xE3, r => { r.W.Write(tipo); r.BVarChar(nuevo); r.BVarChar(anterior); });
        }

        // DONE (0xFD), DONEPROC (0xFE) o DONEINPROC (0xFF).
        public void Done(byte token, ushort estado, long filas)
        {
            W.Write(token);
            W.Write(estado);
            W.Write((ushort)0);
            W.Write(filas);
        }

        public void Error(int numero, string mensaje)
        {
            Token(0xAA, r =>
            {
                r.W.Write(numero);
                r.W.Write((byte)1);
                r.W.Write((byte)16);
                r.UsVarChar(mensaje);
                r.BVarChar("stub");
                r.BVarChar("");
                r.W.Write(1);
            });
        }

        public void Columnas(string[] nombres, byte[] tipos)
        {
            W.Write((byte)0x81);
            W.Write((ushort)nombres.Length);
            for (int i = 0; i < nombres.Length; i++)
            {
                W.Write(0);
                W.Write((ushort)1);
                switch (tipos[i])
                {
                    case BIGINT: W.Write((byte)0x26); W.Write((byte)8); break;
                    case INT: W.Write((byte)0x26); W.Write((byte)4); break;
                    case BIT: W.Write((byte)0x68); W.Write((byte)1); break;
                    case DATETIME: W.Write((byte)0x6F); W.Write((byte)8); break;
                    // Every text column is described as nvarchar(max) whatever its declared
                    // length, unlike SQL Server.
                    default: W.Write((byte)0xE7); W.Write((ushort)0xFFFF); W.Write(Collation); break;
                }
                BVarChar(nombres[i]);
            }
        }

        public void Fila(object[] valores, byte[] tipos)
        {
            W.Write((byte)0xD1);
            for (int i = 0; i < valores.Length; i++)
            {
                object v = valores[i] is DBNull ? null : valores[i];
                if (tipos[i] == NVARCHAR)
                {
                    if (v == null) { W.Write(ulong.MaxValue); continue; }
                    byte[] texto = Encoding.Unicode.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture));
                    W.Write((ulong)texto.Length);
                    if (texto.Length > 0) { W.Write(texto.Length); W.Write(texto); }
                    W.Write(0);
                }
                else if (v == null) W.Write((byte)0);
                else if (tipos[i] == BIGINT) { W.Write((byte)8); W.Write(Convert.ToInt64(v)); }
                else if (tipos[i] == INT) { W.Write((byte)4); W.Write(Convert.ToInt32(v)); }
                else if (tipos[i] == BIT) { W.Write((byte)1); W.Write((byte)(Convert.ToInt64(v) != 0 ? 1 : 0)); }
                else
                {
                    DateTime fecha = DateTime.Parse(v.ToString(), CultureInfo.InvariantCulture);
                    W.Write((byte)8);
                    W.Write((fecha.Date - new DateTime(1900, 1, 1)).Days);
                    W.Write((uint)Math.Round(fecha.TimeOfDay.TotalMilliseconds * 0.3));
                }
            }
        }

        // Tabular result (0x04) split in packets; the last one carries the end-of-message bit.
        public void Enviar(NetworkStream red, int tamanoPaquete)
        {
            byte[] bytes = datos.ToArray();
            int enviados = 0;
            byte numero = 1;
            do
            {
                int parte = Math.Min(tamanoPaquete - 8, bytes.Length - enviados);
                bool ultimo = enviados + parte == bytes.Length;
                byte[] paquete = new byte[parte + 8];
                paquete[0] = 0x04;
                paquete[1] = (byte)(ultimo ? 1 : 0);
                paquete[2] = (byte)(paquete.Length >> 8);
                paquete[3] = (byte)paquete.Length;
                // Bytes 4 and 5, the session id, stay zero, whereas SQL Server puts the session's
                // SPID there.
                paquete[6] = numero++;
                Array.Copy(bytes, enviados, paquete, 8, parte);
                red.Write(paquete, 0, paquete.Length);
                enviados += parte;
            } while (enviados < bytes.Length);
        }
    }
}
