// SQL Server stand-in for the tests and the example: SQL Server can't be had on these machines, so
// this small TDS server on localhost lets the library's real System.Data.SqlClient code run
// unchanged. It loads the schema file into an in-memory SQLite database (Microsoft.Data.Sqlite),
// hands each statement to it, rewritten where SQLite differs from T-SQL, and answers as SQL
// Server would. Only what this project's SQL and Mono's SqlClient need; not SQL Server.
// Use: dotnet run --project stubs/SqlServer -- <schema.sql> [port, default 1433]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServerStub
{
    public class Programa
    {
        private static readonly object bloqueo = new object();
        private static SqliteConnection db;

        public static void Main(string[] args)
        {
            int puerto = args.Length > 1 ? int.Parse(args[1]) : 1433;
            // The database lives only in this process's memory, so every row added is lost when it
            // stops, unlike SQL Server, which keeps data on disk.
            db = new SqliteConnection("Data Source=:memory:");
            db.Open();
            foreach (string lote in Regex.Split(File.ReadAllText(args[0]), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                using (var comando = new SqliteCommand(Traducir(lote), db))
                    comando.ExecuteNonQuery();
            }

            // Only loopback connections are accepted here, whereas SQL Server can listen on other
            // addresses.
            var escucha = new TcpListener(IPAddress.Loopback, puerto);
            escucha.Start();
            Console.WriteLine("SQL Server stand-in listening on localhost:" + puerto);
            while (true)
            {
                TcpClient cliente = escucha.AcceptTcpClient();
                new Thread(() => Atender(cliente)) { IsBackground = true }.Start();
            }
        }

        // T-SQL que SQLite escribe de otro modo.
        private static string Traducir(string sql)
        {
            sql = Regex.Replace(sql, @"\b\w+\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)", "INTEGER", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bSCOPE_IDENTITY\s*\(\s*\)", "last_insert_rowid()", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bGETDATE\s*\(\s*\)", "strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime')", RegexOptions.IgnoreCase);
            return Regex.Replace(sql, @"^(\s*)DELETE\s+(?!FROM\b)", "$1DELETE FROM ", RegexOptions.IgnoreCase);
        }

        private static void Atender(TcpClient cliente)
        {
            int tamanoPaquete = 4096;
            try
            {
                using (cliente)
                using (NetworkStream red = cliente.GetStream())
                {
                    byte tipo;
                    byte[] mensaje;
                    while ((mensaje = LeerMensaje(red, out tipo)) != null)
                    {
                        Respuesta respuesta = new Respuesta();
                        // Any other message type, such as a transaction manager request, gets only
                        // a DONE with status 0x20 here, whereas SQL Server acts on it.
                        if (tipo == 0x12)
                            PreLogin(respuesta);
                        else if (tipo == 0x10)
                        {
                            // Any login is accepted without checking user or password, unlike SQL
                            // Server, which rejects bad credentials.
                            Login(respuesta, mensaje);
                            tamanoPaquete = BitConverter.ToInt32(mensaje, 8);
                        }
                        else if (tipo == 0x01)
                        {
                            int inicio = BitConverter.ToInt32(mensaje, 0);
                            Ejecutar(respuesta, Encoding.Unicode.GetString(mensaje, inicio, mensaje.Length - inicio), new List<SqliteParameter>(), false);
                        }
                        else if (tipo == 0x03)
                            Rpc(respuesta, mensaje);
                        else
                            respuesta.Done(0xFD, 0x20, 0);
                        respuesta.Enviar(red, tamanoPaquete);
                    }
                }
            }
            catch (IOException)
            {
            }
        }

        // Une los paquetes de un mensaje del cliente; null cuando el cliente cerró.
        private static byte[] LeerMensaje(NetworkStream red, out byte tipo)
        {
            var mensaje = new MemoryStream();
            byte[] cabecera = new byte[8];
            tipo = 0;
            do
            {
                if (!Leer(red, cabecera, 8))
                    return null;
                tipo = cabecera[0];
                byte[] cuerpo = new byte[((cabecera[2] << 8) | cabecera[3]) - 8];
                if (!Leer(red, cuerpo, cuerpo.Length))
                    return null;
                mensaje.Write(cuerpo, 0, cuerpo.Length);
            } while ((cabecera[1] & 1) == 0);
            return mensaje.ToArray();
        }

        private static bool Leer(NetworkStream red, byte[] destino, int cantidad)
        {
            for (int leidos = 0, n; leidos < cantidad; leidos += n)
            {
                if ((n = red.Read(destino, leidos, cantidad - leidos)) == 0)
                    return false;
            }
            return true;
        }

        // VERSION, ENCRYPTION = not supported, MARS = off.
        private static void PreLogin(Respuesta r)
        {
            r.W.Write(new byte[] { 0x00, 0, 16, 0, 6, 0x01, 0, 22, 0, 1, 0x04, 0, 23, 0, 1, 0xFF });
            r.W.Write(new byte[] { 11, 0, 0, 0, 0, 0, 2, 0 });
        }

        private static void Login(Respuesta r, byte[] login)
        {
            uint version = BitConverter.ToUInt32(login, 4);
            r.EnvChange(1, "Huellas", "master");
            r.Token(0xE3, t => { t.W.Write((byte)7); t.W.Write((byte)5); t.W.Write(Respuesta.Collation); t.W.Write((byte)0); });
            r.EnvChange(4, BitConverter.ToInt32(login, 8).ToString(), "4096");
            r.Token(0xAD, t =>
            {
                t.W.Write((byte)1);
                t.W.Write(new[] { (byte)(version >> 24), (byte)(version >> 16), (byte)(version >> 8), (byte)version });
                t.BVarChar("SQL Server stand-in");
                t.W.Write(new byte[] { 11, 0, 0, 0 });
            });
            r.Done(0xFD, 0, 0);
        }

        // sp_executesql: statement, parameter declarations, then the named parameters.
        private static void Rpc(Respuesta r, byte[] mensaje)
        {
            var lector = new BinaryReader(new MemoryStream(mensaje), Encoding.Unicode);
            lector.BaseStream.Position = lector.ReadInt32();
            // The procedure name is skipped and every RPC runs as sp_executesql, unlike SQL
            // Server, which runs the procedure it names.
            ushort largoNombre = lector.ReadUInt16();
            if (largoNombre == 0xFFFF)
                lector.ReadUInt16();
            else
                lector.ReadBytes(largoNombre * 2);
            lector.ReadUInt16();

            var valores = new List<SqliteParameter>();
            while (lector.BaseStream.Position < mensaje.Length)
            {
                string nombre = Encoding.Unicode.GetString(lector.ReadBytes(lector.ReadByte() * 2));
                // The parameter's status byte is dropped, so output parameters are never returned,
                // unlike SQL Server.
                lector.ReadByte();
                valores.Add(new SqliteParameter(nombre, LeerValor(lector) ?? DBNull.Value));
            }
            Ejecutar(r, (string)valores[0].Value, valores.Skip(2).ToList(), true);
        }

        private static object LeerValor(BinaryReader lector)
        {
            byte tipo = lector.ReadByte();
            if (tipo == 0x26 || tipo == 0x68)
            {
                lector.ReadByte();
                int largo = lector.ReadByte();
                if (largo == 0) return null;
                if (largo == 1) return (long)lector.ReadByte();
                return largo == 4 ? lector.ReadInt32() : lector.ReadInt64();
            }
            if (tipo != 0xE7)
                throw new NotSupportedException("Parameter type 0x" + tipo.ToString("X2"));
            ushort maximo = lector.ReadUInt16();
            lector.ReadBytes(5);
            if (maximo != 0xFFFF)
            {
                ushort largo = lector.ReadUInt16();
                return largo == 0xFFFF ? null : Encoding.Unicode.GetString(lector.ReadBytes(largo));
            }
            if (lector.ReadUInt64() == ulong.MaxValue) return null;
            var texto = new MemoryStream();
            for (uint parte; (parte = lector.ReadUInt32()) > 0; )
                texto.Write(lector.ReadBytes((int)parte));
            return Encoding.Unicode.GetString(texto.ToArray());
        }

        // Runs each statement of the batch, with a done token for each; stops at the first error.
        private static void Ejecutar(Respuesta r, string lote, List<SqliteParameter> parametros, bool rpc)
        {
            byte done = rpc ? (byte)0xFF : (byte)0xFD;
            // One lock serves all connections, so statements run strictly one at a time, unlike
            // SQL Server's concurrent sessions.
            lock (bloqueo)
            {
                foreach (string sentencia in Sentencias(lote))
                {
                    try
                    {
                        using (var comando = new SqliteCommand(Traducir(sentencia), db))
                        {
                            foreach (SqliteParameter p in parametros)
                                comando.Parameters.Add(new SqliteParameter(p.ParameterName, p.Value));
                            using (SqliteDataReader lector = comando.ExecuteReader())
                            {
                                if (lector.FieldCount == 0)
                                {
                                    r.Done(done, 0x11, lector.RecordsAffected);
                                    continue;
                                }
                                string[] nombres = Enumerable.Range(0, lector.FieldCount).Select(lector.GetName).ToArray();
                                byte[] tipos = Enumerable.Range(0, lector.FieldCount).Select(i => Tipo(lector.GetDataTypeName(i))).ToArray();
                                r.Columnas(nombres, tipos);
                                long filas = 0;
                                for (; lector.Read(); filas++)
                                {
                                    object[] valores = new object[lector.FieldCount];
                                    lector.GetValues(valores);
                                    r.Fila(valores, tipos);
                                }
                                r.Done(done, 0x11, filas);
                            }
                        }
                    }
                    catch (SqliteException ex)
                    {
                        // Every SQLite constraint failure, NOT NULL included, is reported as 2627
                        // and any other error as 50000. SQL Server reports NOT NULL violations as
                        // 515.
                        r.Error(ex.SqliteErrorCode == 19 ? 2627 : 50000, ex.Message);
                        r.Done(rpc ? (byte)0xFE : done, 0x02, 0);
                        return;
                    }
                }
            }
            r.Done(rpc ? (byte)0xFE : done, 0, 0);
        }

        private static byte Tipo(string declarado)
        {
            string tipo = declarado.ToLowerInvariant();
            if (tipo.StartsWith("bigint") || tipo.StartsWith("integer")) return Respuesta.BIGINT;
            if (tipo.StartsWith("int")) return Respuesta.INT;
            if (tipo == "bit") return Respuesta.BIT;
            if (tipo.StartsWith("datetime")) return Respuesta.DATETIME;
            return Respuesta.NVARCHAR;
        }

        // Splits a batch at the semicolons that stand outside quotes.
        private static IEnumerable<string> Sentencias(string lote)
        {
            bool enComillas = false;
            int inicio = 0;
            for (int i = 0; i <= lote.Length; i++)
            {
                if (i < lote.Length && lote[i] == '\'')
                    enComillas = !enComillas;
                else if (i == lote.Length || (lote[i] == ';' && !enComillas))
                {
                    string sentencia = lote.Substring(inicio, i - inicio);
                    if (sentencia.Trim().Length > 0)
                        yield return sentencia;
                    inicio = i + 1;
                }
            }
        }
    }
}
