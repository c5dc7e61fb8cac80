/*
 * Writes each message to the console, the Windows event log and a monthly text file, and mails
 * error entries when SMTP is configured. Messages are first prefixed with the current company's
 * name through Settings. Each sink catches its own failures, so one failing sink doesn't stop the
 * rest.
 */
using System;
using System.IO;

namespace Pelrivel
{
    using VAkos;

    public class Logger
    {
        public Settings settings;
        public Logger(Settings s)
        {
            settings = s;
        }
        /// <summary>
        /// Cuts only when source exceeds length plus 3, so the result is never longer than length
        /// plus 3. With length 12, a 15-character name is kept, and a 16-character one becomes 12
        /// characters plus "...".
        /// </summary>
        public static string Truncate(string source, int length)
        {
            if (source.Length > length + 3)
            {
                source = source.Substring(0, length) + "...";
            }
            return source;
        }

        public string PrependCaller(string logtext)
        {
            // A leading '[' marks text that is already prefixed, which is why the double call
            // through the two-argument AppendToLog adds the prefix only once.
            if (!logtext.StartsWith("["))
            {
                try
                {
                    logtext = "[" + Truncate(settings.GetUserCompanySetting("CompanyName").Value, 12) + "] " + logtext;
                    if (logtext == "[] ")
                    {
                        logtext = "[" + settings.CurrentCompany + "] ";
                        if (logtext == "[] ")
                        {
                            logtext = "[" + Core.Instance.CurrentCompany + "] ";
                        }
                    }
                }
                catch (Exception)
                {
                    // This is reached, for instance, when no company is selected, since
                    // GetUserCompanySetting then throws NoCompanySelectedException.
                    logtext = "[ERROR] " + logtext;
                }
            }
            return logtext;
        }

        private void WriteToEventLog(string sEvent, System.Diagnostics.EventLogEntryType type, int id, short category)
        {
            try
            {
                // Creating an event source can need rights the process lacks; if creation fails,
                // the entry is dropped.
                if (!System.Diagnostics.EventLog.SourceExists(Constants.EVENTLOG_SOURCE))
                {
                    try
                    {
                        System.Diagnostics.EventLog.CreateEventSource(Constants.EVENTLOG_SOURCE, Constants.EVENTLOG_LOG);
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }
                // Category 0 is treated as none and picks the overload without a category.
                if (category == 0)
                {
                    System.Diagnostics.EventLog.WriteEntry(Constants.EVENTLOG_SOURCE, sEvent, type, id);
                }
                else
                {
                    System.Diagnostics.EventLog.WriteEntry(Constants.EVENTLOG_SOURCE, sEvent, type, id, category);
                }
                
            }
            catch (Exception)
            {}
        }

        public void AppendToLog(string logtext)
        {
            AppendToLog(logtext, System.Diagnostics.EventLogEntryType.Information);
        }

        // wrapper for advanced function allowing only to define type
        public void AppendToLog(string logtext, System.Diagnostics.EventLogEntryType type)
        {
            logtext = PrependCaller(logtext);
            AppendToLog(logtext, type, "0", 0);
        }
                            
        public void AppendToLog(string logtext, System.Diagnostics.EventLogEntryType type, string id, short category)
        {
            logtext = PrependCaller(logtext);
            Console.WriteLine(logtext);
            int _id = 0;
            try
            {
                // An id that is not numeric or lies outside the short range, such as "70000",
                // falls back to 0.
                _id = Convert.ToInt16(id);
            }
            catch (Exception)
            {
                // id is not numeric
            }
            WriteToEventLog(logtext, type, _id, category);
            try
            {
                // File logging throws if the file can't be written; that failure is ignored so the
                // email step still runs.
                AppendFileLog(logtext);
            }
            catch (Exception)
            {}

            // send error email
            if (type.Equals(System.Diagnostics.EventLogEntryType.Error))
            {
                try
                {
                    // Email is tried only for Error entries, and only when an SMTP server name is
                    // set.
                    if (settings.hasEmailSettings())
                    {
                        SendErrorEmail(logtext);
                    }
                }
                catch (Exception)
                {}
            }
            
        }

        public void AppendFileLog(string logtext)
        {
            // The file name carries the year and month, so a new file starts each calendar month.
            string myDateString = string.Format("log_{0}.txt", DateTime.Now.ToString("yyyy_MM"));
            using (StreamWriter w = File.AppendText(Path.Combine(Constants.APP_DATA_DIR, myDateString)))
            {
                w.WriteLine("{0:u} - {1}", DateTime.Now, logtext);
            }
        }

        public void SendErrorEmail(string logtext)
        {
            // A fresh Settings reloads config.xml, so the SMTP values come from the file on disk
            // rather than from this logger's settings object.
            ConfigSetting smtp = new Settings().conf.Settings["SMTP"];
            var SMTPServer = new System.Net.Mail.SmtpClient();
            SMTPServer.Port = smtp["Port"].intValue;
            SMTPServer.Host = smtp["Server"].Value;
            SMTPServer.EnableSsl = smtp["Ssl"].boolValue;
            // Timeout is in milliseconds, so this is 10 seconds.
            SMTPServer.Timeout = 10000;
            SMTPServer.DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network;
            SMTPServer.UseDefaultCredentials = false;
            SMTPServer.Credentials = new System.Net.NetworkCredential(smtp["UserName"].Value, smtp["Password"].Value);

            string body = string.Format("Pelrivel Connector version {0} reported error:{1}{2:u} - {3}",
                Constants.VERSION, Environment.NewLine, DateTime.Now, logtext);
            var mail = new System.Net.Mail.MailMessage(smtp["SenderEmail"].Value, smtp["RecipientEmail"].Value, "Pelrivel Connector error message", body);
            mail.BodyEncoding = System.Text.Encoding.UTF8;
            using (SMTPServer)
            using (mail)
                SMTPServer.Send(mail);
        }

    }
}
