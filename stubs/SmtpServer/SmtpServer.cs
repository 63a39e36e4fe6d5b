/*
 * Stand-in for an SMTP server, for runs that send mail on this machine: it listens on the loopback port it is given,
 * takes the messages of plain SMTP (no TLS, no authentication) and writes each one it receives, as sent,
 * to a file of its own (message-N.eml) in the folder it is given.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SmtpServer
{
    public class SmtpStandIn : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly string _folder;
        private int _count;

        public SmtpStandIn(string folder, int port)
        {
            _folder = folder;
            Directory.CreateDirectory(folder);
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    using (var client = _listener.AcceptTcpClient())
                        Talk(client.GetStream());
                }
            }
            catch (SocketException)
            {
                // the listener was stopped
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Talk(NetworkStream stream)
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            var writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
            writer.WriteLine("220 localhost SMTP stand-in");
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                var command = line.Length < 4 ? line.ToUpperInvariant() : line.Substring(0, 4).ToUpperInvariant();
                if (command == "EHLO" || command == "HELO") writer.WriteLine("250 localhost");
                else if (command == "DATA")
                {
                    writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                    var message = new StringBuilder();
                    while ((line = reader.ReadLine()) != null && line != ".")
                        message.AppendLine(line.StartsWith("..") ? line.Substring(1) : line);
                    var file = Path.Combine(_folder, string.Format("message-{0}.eml", Interlocked.Increment(ref _count)));
                    File.WriteAllText(file, message.ToString());
                    writer.WriteLine("250 OK");
                }
                else if (command == "QUIT")
                {
                    writer.WriteLine("221 Bye");
                    return;
                }
                else writer.WriteLine("250 OK");
            }
        }

        public void Dispose()
        {
            _listener.Stop();
        }
    }
}
