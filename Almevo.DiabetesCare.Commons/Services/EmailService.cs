/*
 * Sends an exception report by e-mail over SMTP, with this machine's name, first IPv4 address and
 * user name alongside the full exception text. Any failure while building or sending the report is
 * swallowed, so reporting never throws to the caller.
 */
using System;
using System.Configuration;
using System.Net.Mail;
using System.Net;
using System.Net.Sockets;

namespace Almevo.DiabetesCare.Commons.Services
{
    public class EmailService
    {
        /// <summary>
        /// Mozliwe ustawienia:
        /// http://msdn.microsoft.com/en-us/library/system.net.mail.smtpclient.smtpclient(v=vs.100).aspx
        /// </summary>
        public static void SendMail(Exception ex)
        {
            // The bare catch covers every step, including a null ex or a failing DNS lookup, so a
            // report that cannot be sent is silently dropped.
            try
            {
                var from = new MailAddress("exceptions@diabetes-reports.example", "Exceptions ValraRia");
                var to = new MailAddress("support@diabetes-reports.example", "Support");
                // ex.ToString() includes the exception type, message, stack trace and inner
                // exceptions.
                string body = String.Format("Error in Javonet occurred. Hostname: {0}, IP: {1}, Username: {2}, Exception: {3}",
                    System.Environment.MachineName,
                    GetLocalIPAddress(),
                    System.Environment.UserName,
                    ex.ToString());
                
                // Sends over the network to the SMTP host, port and SSL of the settings SmtpHost,
                // SmtpPort and SmtpEnableSsl (smtp.gmail.com, 587 and SSL when unset),
                // authenticating as the sender address rather than the Windows user.
                var settings = ConfigurationManager.AppSettings;
                // Disposing the client and the message releases their resources once Send returns or throws.
                using (var smtp = new SmtpClient
                {
                    Host = settings["SmtpHost"] ?? "smtp.gmail.com",
                    Port = int.Parse(settings["SmtpPort"] ?? "587"),
                    EnableSsl = bool.Parse(settings["SmtpEnableSsl"] ?? "true"),
                    DeliveryMethod = SmtpDeliveryMethod.Network,
                    UseDefaultCredentials = false,
                    Credentials = new NetworkCredential(from.Address, "<SMTP_PASSWORD>")
                })
                using (var message = new MailMessage(from, to)
                {
                    Subject = "Exception from ValraRia",
                    Body = body
                })
                {
                    smtp.Send(message);
                }
            }
            catch
            {
                return;
            }
        }

        public static string GetLocalIPAddress()
        {
            // Resolves this machine's own host name and returns the first IPv4 address listed, or
            // an empty string when none is IPv4; DNS errors propagate to the caller.
            var host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (var ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    return ip.ToString();
                }
            }
            return "";
        }
    }
}
