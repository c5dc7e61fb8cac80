/*
 * Polls for one company's invoices on a dedicated thread. Execute reads the receive and backup
 * intervals once, then loops every 5 seconds while ServiceStarted is true. When AutoSendReceive is
 * on and an interval has elapsed, it downloads received invoices into the IN directory or sent
 * invoices into the BACKUP directory. Each job rebuilds the company's settings and logger, points
 * the shared core at this company, and runs the download on a background thread that the worker
 * joins, so one company's jobs never overlap. Clearing ServiceStarted from another thread ends the
 * loop after the current pass.
 */
using System;
using System.Resources;
using System.Threading;
using Pelrivel;
using Pelrivel.PelrivelChicagoApi;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace PelrivelService
{
    public class ReceiveInvoiceWorker
    {
        /// <summary>
        /// Holds the company UUID the service passes in; the jobs send it as company_uuid in the
        /// API keys.
        /// </summary>
        private string companyId;
        private Core pelrivelCore;
        /// <summary>
        /// Set by the service: true before the thread starts, false to ask Execute to stop after
        /// its current pass.
        /// </summary>
        public bool ServiceStarted;
        /// <summary>
        /// Replaced with a fresh instance by each receive or backup job, together with logger.
        /// </summary>
        private Settings settings;
        private Logger logger;
        private readonly ResourceManager strings =
            new ResourceManager("PelrivelService.Localization.resources", Assembly.GetExecutingAssembly());

        public ReceiveInvoiceWorker(Core mCore, string coId)
        {
            companyId = coId;
            pelrivelCore = mCore;
            settings = new Settings(coId);
            logger = new Logger(settings);
            // Sets the culture of the constructing thread, which is the one running OnStart;
            // Execute later runs on its own thread.
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(settings.conf.Settings["Language"].Value);
        }

        public void Execute()
        {
            // Paired with DecrementThreadsRunning after the loop; OnStop polls this same core once
            // the workers have been flagged to stop.
            pelrivelCore.IncrementThreadsRunning();
            // The core is shared by every worker, so this value is set again before each job.
            pelrivelCore.CurrentCompany = companyId; // set current company
            // Both clocks start at the current time, so the first receive and backup happen one
            // full interval after start, not at once.
            var lastReceiveTime = DateTime.UtcNow;
            var lastBackupTime = DateTime.UtcNow;

            // Interval in minutes. A missing, unreadable or zero setting falls back to 10,000,000
            // minutes (about 19 years), so the job effectively never runs.
            var iReceiveTimer = 10000000;
            try
            {
                try
                {
                    iReceiveTimer =
                        settings.GetUserCompanySetting("ReceiveTimer").intValue;
                    if (iReceiveTimer == 0)
                        iReceiveTimer = 10000000;
                }
                catch (Exception) { }
            }
            catch (Exception) { }

            // Converts minutes to seconds: ReceiveTimer 15 gives 900. The product is an int, and
            // under C#'s default unchecked arithmetic a setting above 35,791,394 wraps to a
            // negative number, which the elapsed-time test always passes.
            var iReceiveTimerIntervalSeconds = 60 * iReceiveTimer;

            var iBackupTimer = 10000000;
            try
            {
                try
                {
                    iBackupTimer =
                        settings.GetUserCompanySetting("BackupTimer").intValue;
                    if (iBackupTimer == 0)
                        iBackupTimer = 10000000;
                }
                catch (Exception) { }
            }
            catch (Exception) { }

            // Same conversion for backups: BackupTimer 60 gives 3600 seconds.
            var iBackupTimerIntervalSeconds = 60 * iBackupTimer;


            // The intervals are read only once, above, so a change to ReceiveTimer or BackupTimer
            // applies only when Execute runs again.
            while (ServiceStarted)
            {
                bool bAutoSendReceive = false;
                try
                {
                    // Evaluated on every pass. When it is false or unreadable, both jobs are
                    // skipped but the loop keeps running.
                    bAutoSendReceive = Convert.ToBoolean(settings.GetUserCompanySetting("AutoSendReceive").Value);
                }
                catch (Exception) { }

                if (bAutoSendReceive)
                {
                    // Each timestamp is reset after its job returns, so the interval counts from
                    // the end of the previous job; a job that runs longer than its interval is not
                    // repeated back to back.
                    if (DateTime.UtcNow.Subtract(lastReceiveTime).TotalSeconds >= iReceiveTimerIntervalSeconds)
                    {
                        logger.AppendToLog(string.Format(strings.GetString("Checking invoices for company {0}, will check again in {1} minutes"),
                           settings.GetUserCompanySetting("CompanyName").Value, iReceiveTimer));
                        GetInvoicesForCompany(companyId);
                        lastReceiveTime = DateTime.UtcNow;
                    }
                    if (DateTime.UtcNow.Subtract(lastBackupTime).TotalSeconds >= iBackupTimerIntervalSeconds)
                    {
                        logger.AppendToLog(string.Format(strings.GetString("Checking for invoices to backup for company {0}, will check again in {1} minutes"),
                           settings.GetUserCompanySetting("CompanyName").Value, iBackupTimer));
                        BackupInvoicesForCompany(companyId);
                        lastBackupTime = DateTime.UtcNow;
                    }
                }
                // Skips the 5-second sleep once stop is requested, so the loop exits right away; a
                // stop requested during a job still waits for that job to return.
                if (ServiceStarted)
                {
                    Thread.Sleep(5000);
                }
            }
            pelrivelCore.DecrementThreadsRunning();
            Thread.CurrentThread.Abort();
        }

        /// <summary>
        /// Downloads sent invoices into BackupDir. This needs CompanyName and ReceiveFormat to be
        /// non-empty and BackupDir to be set and to exist; each failed requirement is logged as an
        /// error and nothing is downloaded.
        /// </summary>
        private void BackupInvoicesForCompany(string companyId)
        {
            // Overwrites the fields set in the constructor, so Execute's later log lines also go
            // through this new logger.
            settings = new Settings(companyId);
            logger = new Logger(settings);
            pelrivelCore.CurrentCompany = companyId; // set current company

            var companyName = settings.GetUserCompanySetting("CompanyName").Value;
            var format = settings.GetUserCompanySetting("ReceiveFormat").Value;
            if (!string.IsNullOrEmpty(companyName) && !string.IsNullOrEmpty(format))
            {
                var dir = settings.GetUserCompanySetting("BackupDir").Value;

                if (!string.IsNullOrEmpty(dir))
                {
                    if (Directory.Exists(dir))
                    {
                        var apiKeys = new ApiKeys();
                        apiKeys.user_api_key = pelrivelCore.SessionApiKey;
                        apiKeys.company_uuid = companyId;
                        string vendorApiKey = settings.GetVendorApiKey();
                        if (!string.IsNullOrEmpty(vendorApiKey))
                            apiKeys.vendor_api_key = vendorApiKey;
                        apiKeys.client_version = pelrivelCore.getVersion();
                        // When LastDownloadSent is missing or unparseable, the window starts five
                        // days before now in local time, so a run at 10:00 starts it 120 hours
                        // earlier at 10:00; the substitute value is logged.
                        DateTime? fromDate = settings.GetUserCompanyDateTime("LastDownloadSent");
                        if (!fromDate.HasValue)
                        {
                            fromDate = DateTime.Now.AddDays(-5);
                            logger.AppendToLog(String.Format(
                                strings.GetString("Couldn't parse {0} for {1}, using {2} instead"),
                                "LastDownloadSent", companyName, fromDate.ToString()));
                        }

                        logger.AppendToLog(String.Format(strings.GetString("Checking for sent invoices for company {0}"),
                            companyName));
                        try
                        {
                            // The window ends at the current local time.
                            var receiveThread = new ReceiveSentInvoicesPelrivel(pelrivelCore, format, apiKeys,
                                    fromDate.Value, DateTime.Now, dir);

                            // GetInvoices gets a new object and empty EventArgs as sender and
                            // arguments, and it runs on a background thread, which cannot keep the
                            // process alive by itself.
                            var t = new Thread(() => receiveThread.GetInvoices(new object(), new EventArgs()));
                            t.Name = "[ReceiveInvoicesPelrivel]" + apiKeys.company_uuid;
                            t.IsBackground = true;
                            t.Start();

                            do
                            {
                            } while ((t.ThreadState & System.Threading.ThreadState.Unstarted) != 0); // wait until it's moving
                            // Join blocks this worker until the download finishes, so the next job
                            // starts only afterwards. The catch covers creating the receiver and
                            // starting the thread, while GetInvoices itself runs on t.
                            t.Join(); // wait until it's finish
                        }
                        catch (Exception ex)
                        {
                            logger.AppendToLog(strings.GetString("Exception: ") + ex.Message,
                                EventLogEntryType.Error);
                        }
                    }
                    else
                        logger.AppendToLog(String.Format(
                                strings.GetString(
                                    "Company {0} is configured to backup sent invoices but 'BACKUP' directory does not exist."),
                                companyName),
                            EventLogEntryType.Error);
                }
                else
                    logger.AppendToLog(String.Format(
                            strings.GetString(
                                "Company {0} is configured to backup sent invoices but is missing some required settings."),
                            companyName),
                        EventLogEntryType.Error);
            }
            else
                logger.AppendToLog(String.Format(
                        strings.GetString(
                            "Company {0} is configured to backup sent invoices but is missing some required settings."),
                        companyName),
                    EventLogEntryType.Error);
        }

        /// <summary>
        /// Downloads received invoices into InDir for the window from LastRec to now, with the same
        /// checks, key setup and start-then-join thread pattern as the backup job.
        /// </summary>
        private void GetInvoicesForCompany(string companyId)
        {
            settings = new Settings(companyId);
            logger = new Logger(settings);
            pelrivelCore.CurrentCompany = companyId; // set current company

            var companyName = settings.GetUserCompanySetting("CompanyName").Value;
            var format = settings.GetUserCompanySetting("ReceiveFormat").Value;
            if (!string.IsNullOrEmpty(companyName) && !string.IsNullOrEmpty(format))
            {
                var dir = settings.GetUserCompanySetting("InDir").Value;

                if (!string.IsNullOrEmpty(dir))
                {
                    if (Directory.Exists(dir))
                    {
                        var apiKeys = new ApiKeys();
                        apiKeys.user_api_key = pelrivelCore.SessionApiKey;
                        apiKeys.company_uuid = companyId;
                        string vendorApiKey = settings.GetVendorApiKey();
                        if (!string.IsNullOrEmpty(vendorApiKey))
                            apiKeys.vendor_api_key = vendorApiKey;
                        apiKeys.client_version = pelrivelCore.getVersion();
                        DateTime? fromDate = settings.GetUserCompanyDateTime("LastRec");
                        if (!fromDate.HasValue)
                        {
                            // A missing or unparseable LastRec falls back to five days before now,
                            // and the substitute value is logged.
                            fromDate = DateTime.Now.AddDays(-5);
                            logger.AppendToLog(String.Format(
                                strings.GetString("Couldn't parse {0} for {1}, using {2} instead"),
                                "LastRec", companyName, fromDate.ToString()));
                        }
                        DateTime toDate;
                        toDate = DateTime.Now;

                        var download_unseen_only = false;
                        try
                        {
                            // If StrToBool fails, the flag stays false. In this method the flag
                            // only chooses which log message is written; the receiver is built the
                            // same way either way.
                            download_unseen_only = pelrivelCore.StrToBool(settings.GetUserCompanySetting("DownloadUnSeenOnly").Value);
                        }
                        catch (Exception) { }
                        // Timestamps use dd.MM.yyyy H:mm:ss: day first, 24-hour clock, and the
                        // hour without a leading zero.
                        if (download_unseen_only)
                            logger.AppendToLog(String.Format(strings.GetString("Checking for new invoices for company {0}"),
                                companyName));
                        else
                            logger.AppendToLog(String.Format(strings.GetString("Checking for new invoices for company {0} with timestamps {1}-{2}"),
                                companyName, fromDate.Value.ToString("dd.MM.yyyy H:mm:ss"), toDate.ToString("dd.MM.yyyy H:mm:ss")));
                        try
                        {
                            // Same keys, format and thread pattern as the backup job, but
                            // ReceiveInvoicesPelrivel writes into InDir for the LastRec-to-now
                            // window.
                            var receiveThread = new ReceiveInvoicesPelrivel(pelrivelCore, format, apiKeys,
                                    fromDate.Value, toDate, dir);

                                var t = new Thread(() => receiveThread.GetInvoices(new object(), new EventArgs()));
                                t.Name = "[ReceiveInvoicesPelrivel]" + apiKeys.company_uuid;
                                t.IsBackground = true;
                                t.Start();

                                do
                                {
                                } while ((t.ThreadState & System.Threading.ThreadState.Unstarted) != 0); // wait until it's moving
                                t.Join(); // wait until it's finish

                            
                        }
                        catch (Exception ex)
                        {
                            logger.AppendToLog( strings.GetString("Exception: ") + ex.Message,
                                EventLogEntryType.Error);
                        }
                    }
                    else
                        logger.AppendToLog(String.Format(
                                strings.GetString(
                                    "Company {0} is configured for auto-receive but 'IN directory' does not exist."),
                                companyName),
                            EventLogEntryType.Error);
                }
                else
                    logger.AppendToLog(String.Format(
                            strings.GetString(
                                "Company {0} is configured for auto-receive but 'IN directory' was not specified."),
                            companyName),
                        EventLogEntryType.Error);
            }
            else
                logger.AppendToLog(String.Format(
                        strings.GetString(
                            "Company {0} is configured for auto-receive but is missing some required settings."),
                        companyName),
                    EventLogEntryType.Error);
        }
    }

}
