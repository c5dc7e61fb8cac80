/*
 * Sends one error entry through Logger and checks both of its outputs. The first is a line in the
 * log file. The second is a mail caught by a local aiosmtpd debugging server, whose printed output
 * is gathered line by line under a lock.
 */
using System;
using System.Diagnostics;
using System.Text;
using Xunit;

namespace Pelrivel.Tests
{
    public class LogTests
    {
        public LogTests()
        {
            TestEnv.Init();
        }

        [Fact]
        public void ErrorEntry_IsWrittenToTheLogFile_AndMailedThroughTheSmtpServer()
        {
            int port = TestEnv.FreePort();
            var received = new StringBuilder();
            // -u keeps Python's output unbuffered so each line reaches OutputDataReceived as it is
            // printed; -l sets the listening address.
            Process smtp = TestEnv.Start("/usr/bin/python3", "-u -m aiosmtpd -n -l 127.0.0.1:" + port);
            smtp.OutputDataReceived += (s, e) => { lock (received) received.AppendLine(e.Data); };
            smtp.BeginOutputReadLine();
            string text = "Mail test " + Guid.NewGuid();
            try
            {
                // The server must be listening before the logger is pointed at it, or the mail
                // would have nowhere to go.
                Assert.True(TestEnv.WaitForPort(port));
                TestEnv.SetRootSetting("SMTP/Server", "127.0.0.1");
                TestEnv.SetRootSetting("SMTP/Port", port.ToString());
                TestEnv.SetRootSetting("SMTP/SenderEmail", "connector@example.com");
                TestEnv.SetRootSetting("SMTP/RecipientEmail", "admin@example.com");

                new Logger(new Settings()).AppendToLog(text, EventLogEntryType.Error);

                TestEnv.AssertLogged("[ERROR] " + text, 1);
                // "END MESSAGE" closes each printed message, so its arrival means the whole mail
                // is in the buffer.
                Assert.True(TestEnv.WaitFor(() => { lock (received) return received.ToString().Contains("END MESSAGE"); }, 15));
                string mail = received.ToString();
                Assert.Contains("To: admin@example.com", mail);
                Assert.Contains("Subject: Pelrivel Connector error message", mail);
                // The body comes base64-encoded after the server's X-Peer line.
                string body = mail.Substring(mail.IndexOf('\n', mail.IndexOf("X-Peer:")));
                // Keeps the text between the X-Peer line and the end marker, then joins its lines
                // so the Base64 decodes as one block.
                body = body.Substring(0, body.IndexOf("------------ END MESSAGE")).Replace("\n", "").Replace("\r", "");
                Assert.Contains("] " + text, Encoding.UTF8.GetString(Convert.FromBase64String(body)));
            }
            finally
            {
                // The SMTP server setting is cleared so later tests do not mail a server that has
                // been killed.
                TestEnv.SetRootSetting("SMTP/Server", "");
                smtp.Kill();
            }
        }
    }
}
