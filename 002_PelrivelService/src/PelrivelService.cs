/*
 * Runs the Windows service that gives each configured company a background thread running a
 * ReceiveInvoiceWorker and, when auto send/receive is on, a FileSystemWatcher on that company's
 * OUT directory. OnStart reads global settings and checks that the core holds a session API key.
 * It then walks the company list, creating a worker, a thread and possibly a watcher for each
 * company with a non-empty CompanyUuid. A new .xml or .zip file in a watched directory is polled
 * until it can be opened exclusively, then sent through the shared Core singleton. OnStop clears
 * every worker's ServiceStarted flag and blocks until the core reports it can stop; a watcher that
 * raises an error is disposed and replaced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Resources;
using System.ServiceProcess;
using System.Threading;
using Pelrivel;
using Pelrivel.PelrivelChicagoApi;

namespace PelrivelService
{
    public class PelrivelService : ServiceBase
    {
        /// <summary>
        /// Names of the child entries under the Companies setting; each name is the key used to
        /// look up that company's CompanyUuid.
        /// </summary>
        private IList<string> companyIds;
        /// <summary>
        /// GetString picks the resource set for the calling thread's CurrentUICulture, which
        /// OnStart sets from the Language setting.
        /// </summary>
        private readonly ResourceManager strings =
            new ResourceManager("PelrivelService.Localization.resources", Assembly.GetExecutingAssembly());

        private Thread[] workerThreads;
        /// <summary>
        /// These two arrays run in parallel, indexed by company position: slot i holds the worker
        /// and thread for the i-th name in companyIds and stays null when that company has no UUID.
        /// The empty starting array lets OnStop loop over it even when OnStart returned before
        /// creating any worker.
        /// </summary>
        private ReceiveInvoiceWorker[] arrWorkers = new ReceiveInvoiceWorker[0];
        /// <summary>
        /// The same Core singleton goes to every worker, so its timeout, session key and
        /// CurrentCompany are shared by all threads.
        /// </summary>
        private Core pelrivelCore = Core.Instance;

        private readonly System.Timers.Timer ConfigTimer = new System.Timers.Timer();

        private readonly System.Timers.Timer PelrivelTimer = new System.Timers.Timer();

        /// <summary>
        /// Holds every active FileSystemWatcher for the life of the service; the Error handler
        /// removes and disposes a failed one before its replacement is added.
        /// </summary>
        private ArrayList aFileWatcherInstance = new ArrayList();

        public PelrivelService()
        {
            InitializeComponent();
            // 360 * 1000 = 360000 is the default client timeout; OnStart overwrites it when the
            // ClientTimeout setting is non-empty.
            pelrivelCore.m_server.Timeout = 360 * 1000;
        }

        /// <summary>
        /// OnStart returns once the worker threads are started, and those threads are foreground
        /// threads, so a console run keeps the process alive after Main returns.
        /// </summary>
        public void RunInConsole()
        {
            string[] args = new string[0];
            OnStart(args);
        }


        private void InitializeComponent()
        {
            ServiceName = Constants.SERVICE_NAME;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        protected override void OnStart(string[] args)
        {
            var settings = new Settings();
            var logger = new Logger(settings);
            try
            {

                // Override default client timeout if custom setting value is supplied
                string customTimeout = settings.conf.Settings["ClientTimeout"].Value.ToString();
                if (!string.IsNullOrEmpty(customTimeout))
                {
                    // int.Parse throws on a non-numeric value; the outer catch logs it, and then
                    // no workers or watchers are started.
                    pelrivelCore.m_server.Timeout = int.Parse(customTimeout);
                    logger.AppendToLog("[NOTICE] Using custom client timeout of " + customTimeout);
                }

                // Sets the UI culture only for the thread running OnStart, which decides the
                // language of the log strings looked up here.
                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(settings.conf.Settings["Language"].Value);
                companyIds = settings.GetUserSetting("Companies").ChildrenNames(false);

                var companyCount = settings.GetUserSetting("Companies").ChildCount(false);
                logger.AppendToLog( "[NOTICE] " + strings.GetString("Service started"));

                // Without a session key nothing else starts. In a console run OnStart simply
                // returns, while under the service manager Stop() ends the service.
                if (string.IsNullOrEmpty(pelrivelCore.SessionApiKey))
                {
                    // Stop processing if no valid session key for main user
                    logger.AppendToLog("[ERROR] " + strings.GetString("Config file has errors!"),
                        EventLogEntryType.Error);
                    // If application is executing as console app, stop thread but do not stop app
                    if (Environment.UserInteractive)
                    {
                        return;
                    }
                    else
                    {
                        Stop();
                        return;
                    }
                }

                companyIds = settings.GetUserSetting("Companies").ChildrenNames(false);
                var iCompanyCounter = 0;
                // Both arrays are sized from ChildCount and filled by position as the loop walks
                // companyIds.
                arrWorkers = new ReceiveInvoiceWorker[companyCount];
                workerThreads = new Thread[companyCount];
                foreach (var id in companyIds)
                {
                    string companyUuid = settings.GetUserSetting("Companies")[id]["CompanyUuid"].Value;

                    // A company with no CompanyUuid is logged and skipped, and its slot in both
                    // arrays stays null.
                    if (string.IsNullOrEmpty(companyUuid))
                    {
                        logger.AppendToLog(
                            "NO COMPANY UUID FOUND FOR COMPANY ID " + id +
                            ", PLEASE CHECK CONFIGURATION");
                    }
                    else
                    {
                        arrWorkers[iCompanyCounter] = new ReceiveInvoiceWorker(pelrivelCore, companyUuid);
                        // Must be true before the thread starts, or Execute's while loop exits at
                        // once.
                        arrWorkers[iCompanyCounter].ServiceStarted = true;
                        ThreadStart rInvTs =
                            new ThreadStart(arrWorkers[iCompanyCounter].Execute);
                        workerThreads[iCompanyCounter] = new Thread(rInvTs);
                        workerThreads[iCompanyCounter].Start();
                        workerThreads[iCompanyCounter].Name = "[ReceiveInvoiceWorker] " + companyUuid;

                        // StartFileWatcher checks this company's own settings to decide whether a
                        // watcher is created at all.
                        StartFileWatcher(companyUuid);
                    }

                    // The counter also advances for skipped companies, so slot positions keep
                    // matching the order of companyIds.
                    iCompanyCounter = ++iCompanyCounter;
                }

            }
            catch (Exception ex)
            {
                logger.AppendToLog("[ERROR] " + strings.GetString("Exception: ") + ex.Message, EventLogEntryType.Error);
            }
        }

        //method adds FileSystemWatcher events with filters.
        private void AddFileWatcher(string dir, string filter, ApiKeys apiKeys, string format, string companyName)
        {
            // Path and Filter are set outside the try, so a missing or invalid directory throws to
            // the caller instead of being logged; WatcherOnError's retry loop depends on that.
            var watcher = new FileSystemWatcher();
            
            watcher.Path = dir;
            watcher.Filter = filter;
            // Only file-name changes are tracked; Created and Error are the only events handled.
            watcher.NotifyFilter = NotifyFilters.FileName;

            var logger = new Logger(new Settings(apiKeys.company_uuid));

            try
            {
                watcher.Created +=
                    (s, e) => FileSystemWatcherCreated(e.FullPath, apiKeys, format, companyName);

                // The failed watcher is dropped, so only the one that replaces it raises events.
                watcher.Error +=
                    (s, e) => { aFileWatcherInstance.Remove(watcher); watcher.Dispose(); WatcherOnError(e, dir, filter, apiKeys, format, companyName); };

                // 0xF000 = 61440 bytes, up from the 8192-byte default, so bursts of new files are
                // less likely to overflow the buffer; an overflow raises the Error event handled
                // above.
                watcher.InternalBufferSize = 0xF000;
                // Events start only here, after both handlers are attached.
                watcher.EnableRaisingEvents = true;
                aFileWatcherInstance.Add(watcher);
            }
            catch (Exception ex)
            {
                logger.AppendToLog("[ERROR] " + strings.GetString("Exception: ") + ex.Message, EventLogEntryType.Error);
            }
        }

        //metod adds file watchers with different config
        private void StartFileWatcher(string companyUuid)
        {
            // Reads only this company's settings. If the flag is off, the format or name is empty,
            // or the directory is unset or missing, no watcher is created; every case except the
            // flag being off is logged.
            var cSettings = new Settings(companyUuid);
            var logger = new Logger(cSettings);

            var bAutoSendReceive = false;
            try
            {
                // Convert.ToBoolean accepts "true" or "false" in any case; any other text throws,
                // counts as false, and means no watcher.
                bAutoSendReceive = Convert.ToBoolean(cSettings.GetUserCompanySetting("AutoSendReceive").Value);
            }
            catch (Exception) { }

            if (bAutoSendReceive)
            {
                string format = cSettings.GetUserCompanySetting("SendFormat").Value;
                string companyName = cSettings.GetUserCompanySetting("CompanyName").Value;

                if (!string.IsNullOrEmpty(format) && !string.IsNullOrEmpty(companyName))
                {
                    var dir = cSettings.GetUserCompanySetting("OutDir").Value;
                    if (!string.IsNullOrEmpty(dir))
                    {
                        if (Directory.Exists(dir))
                        {
                            var apiKeys = new ApiKeys();
                            apiKeys.user_api_key = pelrivelCore.SessionApiKey;
                            apiKeys.company_uuid = companyUuid;
                            // The vendor key is set only when one is configured; otherwise the
                            // field keeps its default.
                            string vendorApiKey = cSettings.GetVendorApiKey();
                            if (!string.IsNullOrEmpty(vendorApiKey))
                                apiKeys.vendor_api_key = vendorApiKey;
                            apiKeys.client_version = pelrivelCore.getVersion();

                            // "*.*" passes every file; FileSystemWatcherCreated narrows that to
                            // .xml and .zip.
                            AddFileWatcher(dir, "*.*", apiKeys, format, companyName);
                            logger.AppendToLog(String.Format(
                                strings.GetString("Monitoring directory '{0}' for company '{1}'"), dir,
                                companyName));
                        }
                        else
                            logger.AppendToLog(String.Format(
                                strings.GetString(
                                    "Company {0} is configured for auto-send but 'OUT directory' does not exist."),
                                companyName));
                    }
                    else
                        logger.AppendToLog(String.Format(
                            strings.GetString(
                                "Company {0} is configured for auto-send but 'OUT directory' was not specified."),
                            companyName));
                }
                else
                    logger.AppendToLog(String.Format(
                        strings.GetString(
                            "Company {0} is configured for auto-send but is missing some required settings."),
                        companyName));
            }
        }

        //method to check if created file is completed transfered.
        public bool CreationComplete(string fileName)
        {
            // Opening with FileShare.None fails with an IOException while any other handle to the
            // file is open, such as a writer still copying it. A missing file also raises an
            // IOException subclass and so returns false. Other exceptions, such as access denied,
            // reach the caller.
            try
            {
                using (var fileStream =
                    File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    fileStream.Close();

                    return true;
                }
            }
            catch (IOException)
            {
                return false;
            }
        }

        //the method that handles FileSystemWatcher
        private void FileSystemWatcherCreated(string filePath, ApiKeys apiKeys, string sendFormat, string companyName)
        {
            var logger = new Logger(new Settings(apiKeys.company_uuid));

            // The extension test ignores case, so "A.XML" and "b.Zip" both qualify; other files
            // are dropped without a log line.
            if (Path.GetExtension(filePath).ToLower() == ".xml" ||
                Path.GetExtension(filePath).ToLower() == ".zip")
            {
                logger.AppendToLog(strings.GetString("Found file ") + filePath);

                //wait until the file completes transfer
                Thread.Sleep(500);
                // Trace: after the first 500 ms, each failed check adds one second. With counter
                // values 0 through 10 the method sleeps 11 times, and the twelfth failed check
                // gives up, about 11.5 seconds after the event.
                var iFileCheckCounter = 0;
                while (!CreationComplete(filePath))
                {
                    if (iFileCheckCounter > 10)
                    {
                        logger.AppendToLog(strings.GetString("Error: cannot open invoice file ") + filePath,
                            EventLogEntryType.Error);
                        return;
                    }

                    Thread.Sleep(1000);
                    iFileCheckCounter++;
                }

                // The send uses the ApiKeys, format and company name captured when the watcher was
                // created, not values re-read at send time.
                pelrivelCore.Service_SendInvoice(sendFormat, apiKeys, filePath, companyName);
            }
        }

        protected override void OnStop()
        {
            var logger = new Logger(new Settings());
            try
            {
                // The order is: stop the core's workers, disable the timer, and clear every
                // worker's flag so Execute leaves its loop. Then wait 3 s and poll once a second
                // until IsSafeToKillProcess returns true.
                pelrivelCore.StopWorkers();

                PelrivelTimer.Enabled = false;
                foreach (var worker in arrWorkers)
                {
                    // Slots left null for companies without a UUID throw here; the empty catch
                    // skips them so the remaining workers are still flagged.
                    try
                    {
                        worker.ServiceStarted = false;
                    }
                    catch (Exception)
                    {
                    }
                }

                // wait until threads are exited
                Thread.Sleep(3000);

                // Execute calls IncrementThreadsRunning on entry and DecrementThreadsRunning on
                // exit, both on this same core object.
                while (!pelrivelCore.IsSafeToKillProcess())
                {
                    Thread.Sleep(1000);
                }

                logger.AppendToLog("[NOTICE] " + strings.GetString("Service stopped"), EventLogEntryType.Information);
            }
            catch (Exception ex)
            {
                logger.AppendToLog(strings.GetString("Exception: ") + ex.Message, EventLogEntryType.Error);
                throw ex;
            }
        }

        /// <summary>
        /// Called after the failed watcher has been removed and disposed. AddFileWatcher logs and
        /// swallows errors raised inside its own try, so this loop retries only while creating the
        /// watcher or setting its Path or Filter throws, for example while the directory is
        /// missing, waiting 5 s between attempts.
        /// </summary>
        private void WatcherOnError(ErrorEventArgs e, string dir, string filter, ApiKeys apiKeys, string format, string companyName)
        {
            // For a buffer overflow the cause is an InternalBufferOverflowException; its message
            // is logged before the watcher is rebuilt.
            Exception ex = e.GetException();
            var logger = new Logger(new Settings(apiKeys.company_uuid));
            logger.AppendToLog(strings.GetString("Exception: ") + ex.Message, EventLogEntryType.Error);

            // fix the problem with the file watcher
            bool retry = false;
            while (!retry)
            {
                try
                {
                    AddFileWatcher(dir, filter, apiKeys, format, companyName);
                    retry = true;
                }
                catch
                {
                    Thread.Sleep(5000);
                }
            }
        }
    }
}
