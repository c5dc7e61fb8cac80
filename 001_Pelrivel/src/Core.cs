namespace Pelrivel
{
    using Pelrivel.Queue;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Mail;
    using System.Reflection;
    using System.Resources;
    using System.Security.Cryptography;
    using System.Security.Principal;
    using System.ServiceProcess;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml;
    using System.Xml.XPath;
    using System.Management;
    using System.Security.AccessControl;
    using VAkos;
    using System.Diagnostics.Eventing.Reader;
    using ICSharpCode.SharpZipLib.Zip;
    using ICSharpCode.SharpZipLib.Core;
    using System.Threading;
    using Pelrivel.PelrivelChicagoApi;

    public sealed class Core
    {
        private readonly System.Resources.ResourceManager strings = new ResourceManager("Pelrivel.Localization.resources", Assembly.GetExecutingAssembly());
        public string SessionApiKey;
        public string SessionEnv;
        public string CurrentCompany;
        public static readonly Core Instance;
        public Settings settings;
        private int _threadsRunning = 0;
        public Pelrivel.PelrivelChicagoApi.PelrivelService m_server = new Pelrivel.PelrivelChicagoApi.PelrivelService();
        public TimeSpan m_server_time_offset = TimeSpan.MinValue;

        #region Singleton Helpers

        /// <summary>
        /// Increments the thread counter
        /// </summary>
        public void IncrementThreadsRunning()
        {
            // Interlocked keeps the counter exact when transfer threads start and end at the same
            // time.
            Interlocked.Increment(ref _threadsRunning);
        }

        /// <summary>
        /// Decrements the thread counter
        /// </summary>
        public void DecrementThreadsRunning()
        {
            Interlocked.Decrement(ref _threadsRunning);
        }

        /// <summary>
        /// Returns true if threads are running 
        /// </summary>
        private bool AreThreadsRunning()
        {
            return (_threadsRunning > 0);
        }

        #endregion

        #region Singleton Helpers

        /// <summary>
        /// Returns true if transfer threads are running or workers have not stopped yet 
        /// </summary>
        /// <returns></returns>
        public bool IsSafeToKillProcess()
        {
            // Shutdown is allowed only when no transfer thread is counted and the sender worker
            // has finished.
            return (!AreThreadsRunning() && AreWorkersStopped());
        }

        public bool StrToBool(string setting)
        {
            if (string.IsNullOrEmpty(setting))
                return false;

            try
            {
                return Convert.ToBoolean(setting);
            }
            catch (FormatException)
            {
                if (setting == "true")
                    return true;
            }

            return false;
        }

        #endregion

        static Core()
        {
            Instance = new Core();
        }

        /// <summary>
        /// Converts local time to server time which follows Finnish time zone
        /// </summary>
        /// <param name="localTime">Current local time</param>
        /// <returns>Server time equivalent of local time</returns>
        public DateTime ToServerTime(DateTime dateTime)
        {
            // The offset is fetched from the server only once per process and then reused, with
            // TimeSpan.MinValue marking "not fetched yet". For example, if the server clock reads
            // one hour ahead, the offset becomes +01:00 and a local 10:00 maps to 11:00.
            if (m_server_time_offset == TimeSpan.MinValue)
            {
                string strServerTime = m_server.server_time();
                DateTime localTime = DateTime.Now;
                // The server time string is read by position as four digits of year, then two
                // digits each for month, day, hour, minute and second, so it needs at least 14
                // digits. A shorter or non-numeric reply throws here and leaves the offset unset.
                DateTime serverTime = new DateTime(Convert.ToInt32(strServerTime.Substring(0, 4)), Convert.ToInt32(strServerTime.Substring(4, 2)), Convert.ToInt32(strServerTime.Substring(6, 2)),
                    Convert.ToInt32(strServerTime.Substring(8, 2)), Convert.ToInt32(strServerTime.Substring(10, 2)), Convert.ToInt32(strServerTime.Substring(12, 2)));
                // The offset also includes whatever time the server_time call took, because local
                // time is read after the reply arrives.
                m_server_time_offset = serverTime - localTime;
            }
            return (dateTime + m_server_time_offset);
        }

        /// <summary>
        /// Returns the sender worker instance creating it if it does not exist
        /// </summary>
        private Worker<AbstractJob> _senderWorker = null;

        public Worker<AbstractJob> SenderWorker
        {
            get
            {
                if (_senderWorker == null)
                {
                    // The worker is created lazily on first access, using the thread count read at
                    // that moment.
                    _senderWorker = new Worker<AbstractJob>(GetSenderThreadCount());
                }
                return _senderWorker;
            }
        }

        /// <summary>
        /// Stops the sender and purge workers
        /// </summary>
        public void StopWorkers()
        {
            if (_senderWorker == null)
                return;
            _senderWorker.Stop();
        }

        /// <summary>
        /// Returns true if both the sender and purge workers have been stopped and completed
        /// </summary>
        private bool AreWorkersStopped()
        {
            // If no sender worker was ever created, the workers count as stopped.
            return _senderWorker == null || _senderWorker.IsStoppedAndCompleted();
        }

        /// <summary>
        /// Gets the number of threads for the sender thread pool from the user setting or constants if setting is missing
        /// </summary>
        /// <returns></returns>
        private int GetSenderThreadCount()
        {
            int senderThreads = 0;

            // If the setting is missing or not an integer, 2 threads are used. Any parsed value,
            // including zero or a negative number, is passed on unchanged.
            bool ok = int.TryParse(new Settings().conf.Settings["SendThreads"].Value, out senderThreads);

            if (!ok) return 2;
            else return senderThreads;
        }

        private Core()
        {
            settings = new Settings();
            // Migration runs before LastEnv and the API key are read, so those values come from
            // the migrated configuration.
            Pelrivel.ConfigMigration.Run(settings);
            SessionEnv = settings.conf.Settings["LastEnv"].Value;
            SessionApiKey = settings.GetLastApiKey();
            // Enforce TLS 1.2 for all API traffic
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

            // The endpoint depends on SessionEnv, so it must be chosen after LastEnv is loaded.
            // Only the exact value "TESTING" selects the test host.
            m_server.Url = InitializeApiEndpoint(Constants.API_VERSION);
              
            string exePath = Constants.APP_PATH + "\\PelrivelClient.exe";
            FileVersionInfo fileInfo = FileVersionInfo.GetVersionInfo(exePath);
        }

        /// <summary>
        /// Removes diacriticals using the .Net Normalization and returns a usable filename
        /// </summary>
        /// <param name="txt">String to use</param>
        /// <returns>String with diacriticals removed and is usable as a filename</returns>
        public static string RemoveDiacriticals(string txt)
        {
            // FormKD splits accented letters into a base letter plus combining marks, which are
            // dropped, so "é" becomes "e". The ASCII conversion then replaces each other non-ASCII
            // character with "?".
            string normalized = Regex.Replace(txt.Normalize(NormalizationForm.FormKD), "\\p{Mn}", "");
            Byte[] bytes = Encoding.Unicode.GetBytes(normalized);
            Byte[] output = Encoding.Convert(Encoding.Unicode, Encoding.ASCII, bytes);
            return System.Text.Encoding.ASCII.GetString(output);
        }

        /// <summary>
        /// Removes illegal file name or file path characters from a string
        /// </summary>
        /// <param name="txt">String to use</param>
        /// <returns>String with illegal file name or path characters removed</returns>
        public static string RemoveIllegalFileNameChars(string txt)
        {
            // Both character sets are joined and escaped so they can sit inside one regex
            // character class.
            string illegalInFileName = string.Format("{0}{1}", new string(Path.GetInvalidFileNameChars()), new string(Path.GetInvalidPathChars()));
            Regex regex = new Regex(string.Format("[{0}]", Regex.Escape(illegalInFileName)));
            return regex.Replace(txt, "");
        }

        public string InitializeApiEndpoint(string api)
        {
            // A root-level ApiUrl in config.xml, when set, is the endpoint (e.g. a local stand-in).
            string apiUrl = settings.conf.Settings["ApiUrl"].Value;
            if (!string.IsNullOrEmpty(apiUrl))
                return apiUrl;
            if(SessionEnv == "TESTING")
            {
                 return "https://testing.api.example/apis/" + api + "/api";
            }
            else
            {
                return "https://secure.api.example/apis/" + api + "/api";
            }
        }

        /// <summary>
        /// Gets the software version
        /// </summary>
        /// <returns>Version</returns>
        public string getVersion()
        {
            return Constants.VERSION.Substring(0, 3);
        }

        // Per-user node id derived from the API key via SHA-256.
        public string UserNodeId(string apiKey)
        {
            // Dashes are removed before hashing, so keys written with or without dashes give the
            // same node id. A null key hashes as empty.
            return "ID" + ConfigProtector.Sha256Hex((apiKey ?? "").Replace("-", ""));
        }

        /// <summary>
        /// Returns true if API key has been registered and ready
        /// </summary>
        public bool SettingsOk()
        {
            if (string.IsNullOrEmpty(SessionApiKey) || string.IsNullOrEmpty(CurrentCompany))
                return false;

            return true;
        }

        /// <summary>
        /// Log successfully sent Finvoice invoices to Application event log
        /// </summary>
        /// <param name="invoiceFile">Filepath to Finvoice</param>
        public void LogFinvoice(string invoiceFile)
        {
            System.Xml.XPath.XPathNodeIterator iterator;
            // This absolute path matches only when InvoiceDetails is the document root.
            string expression = "/InvoiceDetails/InvoiceNumber";
            // A null XmlResolver stops external entities and DTDs from being fetched while the
            // invoice is parsed.
            XPathDocument doc;
            using (XmlTextReader reader = new XmlTextReader(invoiceFile) { XmlResolver = null })
                doc = new XPathDocument(reader);
            iterator = doc.CreateNavigator().Select(expression);

            List<string> list = new List<string>();
            int i = 0;
            while (iterator.MoveNext())
            {
                list.Add(iterator.Current.Value);
                i++;
            }

            var log = new Logger(settings);
            foreach (var l in list)
            {
                log.AppendToLog(strings.GetString("Invoice send"), EventLogEntryType.Information, l, 1);
            }
        }

        /// <summary>
        /// Log successfully sent Teapps Finvoice invoices to Application event log
        /// </summary>
        /// <param name="invoiceFile">Filepath to Finvoice</param>
        public void LogTeappsInvoice(string invoiceFile)
        {
            System.Xml.XPath.XPathNodeIterator iterator;
            // This relative path is evaluated from the root node, so it likewise matches only when
            // InvoiceDetails is the document element.
            string expression = "InvoiceDetails/InvoiceNumber";
            XPathDocument doc;
            using (XmlTextReader reader = new XmlTextReader(invoiceFile) { XmlResolver = null })
                doc = new XPathDocument(reader);
            iterator = doc.CreateNavigator().Select(expression);

            List<string> list = new List<string>();
            int i = 0;
            while (iterator.MoveNext())
            {
                list.Add(iterator.Current.Value);
                i++;
            }

            var log = new Logger(settings);
            foreach (var l in list)
            {
                log.AppendToLog(strings.GetString("Invoice send"), EventLogEntryType.Information, l, 1);
            }
        }

        /// <summary>
        /// Zips LiinosXml XML and related PDF files into a ZIP file for single sending
        /// </summary>
        /// <param name="liinosFile">Path to all LiinosXml XML and PDF to zip</param>
        /// <returns>Path to created zip file</returns>
        public string ZipLiinos(string liinosFile) //Create ZIP files from LiinosXml XMLs and PDF files
        {
            ZipOutputStream newFile = null;
            try
            {
                string archiveDir = Path.GetDirectoryName(liinosFile).ToString() + "\\Archive\\";
                CreateDir(archiveDir);
                int epoch = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
                string epochStr = epoch.ToString() + "_";
                
                string pdfDir = Path.GetDirectoryName(liinosFile);
                string initialPdfName = "";

                List<string> pdfFileNames = new List<string>();
                
                // The split drops the closing tag from each message, so it is appended again below
                // to rebuild each Liinos_XML document. Pieces without a Liinos_XML start, such as
                // the envelope's closing lines after the last message, are skipped.
                foreach (string soapMessage in File.ReadAllText(liinosFile).Split(new string[] { "</Liinos_XML>" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (soapMessage.Contains("<Liinos_XML"))
                    {
                        XPathNavigator nav;
                        XPathNodeIterator iterator = null;

                        // This removes every line that contains SOAP-ENV or eb:, which strips the
                        // envelope and header lines so only the Liinos_XML body is parsed.
                        string sanitize = ".*SOAP-ENV.*|.*eb:.*";

                        StringReader theReader = new StringReader((Regex.Replace(soapMessage, sanitize, "") + "</Liinos_XML>").Trim());
                        var xmlReader = XmlReader.Create(theReader);

                        // Make Xpath document from SOAP message and create new navigator to point at the XML to handle
                        var xpathDoc = new XPathDocument(xmlReader);
                        nav = xpathDoc.CreateNavigator();

                        // initialPdfName is declared outside the loop, so it is cleared for each
                        // message: one without a PID reference adds no initial PDF.
                        initialPdfName = "";
                        try
                        {
                            // Throws when there is no PID node, because SelectSingleNode returns
                            // null. The empty catch turns that case into "no initial PDF".
                            initialPdfName = nav.SelectSingleNode("//Liinos_XML/Data/Header[@Type=\"\"]/References/Reference[@Type='PID']/Ref").Value;
                        }
                        catch { }

                        try
                        {
                            iterator = nav.Select("//Liinos_XML/Data/Header[@Type=\"\"]/References/Reference[@Type='DID']/Ref");
                        }
                        catch { }

                        theReader.Close();
                        xmlReader.Close();

                        if (initialPdfName != "")
                        {
                            string pdfName = initialPdfName;
                            // Each referenced name is checked against the invoice folder before it
                            // is zipped and moved. A name that resolves outside the folder aborts
                            // the whole ZIP through the outer catch.
                            EnsureInsideFolder(pdfDir, pdfName);
                            pdfFileNames.Add(pdfName);
                        }

                        while (iterator.MoveNext())
                        {
                            string pdfName = iterator.Current.Value.ToString();
                            EnsureInsideFolder(pdfDir, pdfName);
                            pdfFileNames.Add(pdfName);
                        }

                    }
                }
                
                // Every referenced file must be there before anything is zipped or moved, so a
                // missing one leaves the XML in place.
                foreach (string pdfName in pdfFileNames)
                    if (!File.Exists(pdfDir + "/" + pdfName))
                        throw new FileNotFoundException("Referenced file is missing: " + pdfName);

                // This is a fixed temp file name, so every call overwrites the previous
                // liinos.zip.
                string zipfile = Path.GetTempPath() + "\\liinos.zip";
                newFile = new ZipOutputStream(File.Create(zipfile)); //Creates new ZIP file
                newFile.SetLevel(3); // 0-9, 9 being the highest level of compression
                
                if (liinosFile != "")
                {
                    // Add the XML
                    var newEntry = new ZipEntry(Path.GetFileName(liinosFile));
                    newEntry.DateTime = DateTime.Now;
                    newFile.PutNextEntry(newEntry);

                    // Write the data to the current zip entry
                    byte[] buffer = new byte[4096];
                    using (FileStream streamReader = File.OpenRead(liinosFile))
                    {
                        StreamUtils.Copy(streamReader, newFile, buffer);
                    }
                    newFile.CloseEntry();
                    
                    // Archive the files that where added to the zip file by moving
                    File.Move(liinosFile, archiveDir + epochStr + Path.GetFileName(liinosFile));
                }

                foreach (string pdfName in pdfFileNames)
                {
                    // Add the PDF
                    var newEntry = new ZipEntry(pdfName);
                    newEntry.DateTime = DateTime.Now;
                    newFile.PutNextEntry(newEntry);
                    
                    // Write the data to the current zip entry
                    byte[] buffer = new byte[4096];
                    using (FileStream streamReader = File.OpenRead(pdfDir + "/" + pdfName))
                    {
                        StreamUtils.Copy(streamReader, newFile, buffer);
                    }
                    newFile.CloseEntry();
                    
                    // Archive the files that where added to the zip file by moving
                    File.Move(pdfDir + "/" + pdfName, archiveDir + epochStr + pdfName);
                }
                
                // With IsStreamOwner set, Close also closes the underlying file stream, which
                // finishes the ZIP on disk.
                newFile.IsStreamOwner = true;
                newFile.Close();

                return zipfile;
            }
            catch (Exception ex)
            {
                Logger log = new Logger(settings);
                log.AppendToLog(String.Format(strings.GetString("{0} ZIP creation failed: "), "LiinosXml") + ex.Message.ToString() + ex.StackTrace.ToString(), EventLogEntryType.Error);
                CloseZip(newFile);

                // On any failure the XML and PDFs that were already moved stay in Archive. The
                // null return tells the caller that the package failed.
                return null;
            }
        }

        // Closes a ZIP left open by a failure, so its file is not held for the next package
        private static void CloseZip(ZipOutputStream zip)
        {
            try
            {
                if (zip != null)
                    zip.Close();
            }
            catch (Exception) { }
        }

        // Throws if the referenced file name does not resolve to a location inside baseDir
        private static void EnsureInsideFolder(string baseDir, string name)
        {
            // The trailing separator stops a sibling such as "Out2" from passing a prefix test
            // against "Out". An empty baseDir means the current directory.
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(basePath, name));
            // Paths are compared case-insensitively to match Windows file name rules. A ".." or
            // rooted name that escapes the folder fails this test.
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException("Referenced file is outside the invoice folder: " + name);
        }

        /// <summary>
        /// Creates a directory to given path
        /// </summary>
        /// <param name="path">The full path to create directory to</param>
        /// <returns>True if succesful, otherwise false</returns>
        public bool CreateDir(string path)
        {
            try
            {
                Directory.CreateDirectory(path);
                return true;
            }
            catch (Exception ex)
            {
                Logger log = new Logger(settings);
                try
                {
                    log.AppendToLog(String.Format(strings.GetString("Error creating directory {0}: {1}"), path, ex.StackTrace), EventLogEntryType.Error, "0", 2);
                }
                catch(Exception)
                {
                    try
                    {
                        log.AppendToLog("Error", EventLogEntryType.Error, "0", 2);
                    }
                    catch(Exception)
                    {

                    }
                }

                return false;
            }
        }

        /*End to End General Methods*/

        // Called from the per-company settings UI after a user-side save writes into an Its*Dir
        // path. The service may already be running (existing customer) so it must re-grant
        // NETWORK SERVICE's right to continue watching the new directory in real time. Best-effort:
        // silently no-op if the path doesn't exist yet, or if the user is picking a non-writeable
        // path the service can't reach — at that point there's nothing for us to do automatically.
        public static void EnsureServiceFolderAccess(string path)
        {
            try
            {
                // A missing or empty path does nothing. All errors are swallowed because granting
                // access is optional.
                if (string.IsNullOrEmpty(path) || !Directory.Exists(path)) return;
                var di = new DirectoryInfo(path);
                var sec = di.GetAccessControl();
                // The rule is inherited by subfolders and files, and adds file rights for NETWORK
                // SERVICE without taking ownership.
                var rule = new FileSystemAccessRule(
                    new SecurityIdentifier(WellKnownSidType.NetworkServiceSid, null),
                    FileSystemRights.ReadData | FileSystemRights.WriteData | FileSystemRights.AppendData |
                    FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes |
                    FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes |
                    FileSystemRights.Delete | FileSystemRights.ReadPermissions | FileSystemRights.Synchronize,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None,
                    AccessControlType.Allow);
                sec.AddAccessRule(rule);
                di.SetAccessControl(sec);
            }
            catch (Exception) { /* non-critical */ }
        }

        // WMI lookup of the service's StartName. Returns the account string (e.g.
        // "NT AUTHORITY\\NETWORK SERVICE", "DOMAIN\\user", "LocalSystem") or null if it can't
        // resolve. Used by Create_Service to decide whether to apply NETWORK SERVICE folder ACEs.
        public static string GetServiceStartName(string serviceName)
        {
            try
            {
                // Backslashes and single quotes are escaped so the name stays inside the quoted
                // WQL string literal.
                string escapedName = (serviceName ?? "").Replace("\\", "\\\\").Replace("'", "\\'");
                using (var searcher = new ManagementObjectSearcher("SELECT StartName FROM Win32_Service WHERE Name = '" + escapedName + "'"))
                {
                    // Only the first matching service is read. No match falls through to null.
                    foreach (ManagementObject mo in searcher.Get())
                    {
                        object v = mo["StartName"];
                        return v == null ? null : v.ToString();
                    }
                }
            }
            catch (Exception) { /* WMI can fail under restricted accounts; fall through to null */ }
            return null;
        }

        // If the service is running under a non-default account (domain user, network account,
        // virtual service account, etc.) it may not have NETWORK SERVICE rights on folders we
        // created. At service startup we walk every configured company and re-grant
        // NETWORK SERVICE ACLs on its Its*Dir paths, so the folder ACLs stay in sync.
        public void GrantAllConfiguredFoldersServiceAccess()
        {
            try
            {
                // Use a fresh Settings() instance — `this.settings` is created inside Core's
                // static constructor, before Core.Instance is set, so it has no pelrivelCore to
                // find the user's node with.
                var s = new Settings();
                var companiesSetting = s.GetUserSetting("Companies");
                var uuids = companiesSetting.ChildrenNames(false);
                if (uuids == null) return;

                foreach (string companyUuid in uuids)
                {
                    try
                    {
                        string name = companiesSetting[companyUuid]["CompanyUuid"].Value;
                        // Companies without a CompanyUuid value are skipped.
                        if (string.IsNullOrEmpty(name)) continue;
                        s.CurrentCompany = name;

                        EnsureServiceFolderAccess(s.GetUserCompanySetting("OutDir").Value);
                        EnsureServiceFolderAccess(s.GetUserCompanySetting("InDir").Value);
                        EnsureServiceFolderAccess(s.GetUserCompanySetting("BackupDir").Value);
                    }
                    catch (Exception) { /* one company failing shouldn't block the rest */ }
                }
            }
            catch (Exception) { /* non-critical */ }
        }

        /// <summary>
        /// Creates a ZIP package for the PDF and any other formats than FinvoicePKG, LiinosXml and BasWare
        /// </summary>
        /// <param name="xmlFile">Path to the UNIFI XML</param>
        /// <param name="sendFormat">The format of the UNIFI XML</param>
        /// <returns>Path to ZIP package</returns>
        public string ZipGeneric(string xmlFile, string sendFormat) //Create ZIP files from all UNIFI and PDF files
        {
            ZipOutputStream newFile = null;
            try
            {
                // The PDF must have the same base name as the XML and sit in the same folder.
                string pdfName = Path.GetDirectoryName(xmlFile).ToString() + "\\" + Path.GetFileNameWithoutExtension(xmlFile).ToString() + ".pdf";

                if (File.Exists(pdfName))
                {
                    string archiveDir = Path.GetDirectoryName(xmlFile).ToString() + "\\Archive\\";
                    CreateDir(archiveDir);
                    int epoch = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
                    string epochStr = epoch.ToString() + "_";

                    //the new zip // same as old file name if applicable
                    string zipfile = Path.GetTempPath() + "\\" + Path.GetFileNameWithoutExtension(xmlFile) + ".zip";

                    newFile = new ZipOutputStream(File.Create(zipfile)); // Creates new ZIP file
                    newFile.SetLevel(3); // 0-9, 9 being the highest level of compression

                    if (xmlFile != "")
                    {
                        // Add the XML
                        var newEntry = new ZipEntry(Path.GetFileName(xmlFile).ToLower());
                        newEntry.DateTime = DateTime.Now;
                        newFile.PutNextEntry(newEntry);

                        // Write the data to the current zip entry
                        byte[] buffer = new byte[4096];
                        using (FileStream streamReader = File.OpenRead(xmlFile))
                        {
                            StreamUtils.Copy(streamReader, newFile, buffer);
                        }
                        newFile.CloseEntry();

                        // Archive the files that where added to the zip file by moving
                        File.Move(xmlFile, archiveDir + epochStr + Path.GetFileName(xmlFile));
                    }

                    if (pdfName != "")
                    {
                        // Add the PDF
                        var newEntry = new ZipEntry(Path.GetFileName(pdfName).ToLower());
                        newEntry.DateTime = DateTime.Now;
                        newFile.PutNextEntry(newEntry);

                        // Write the data to the current zip entry
                        byte[] buffer = new byte[4096];
                        using (FileStream streamReader = File.OpenRead(pdfName))
                        {
                            StreamUtils.Copy(streamReader, newFile, buffer);
                        }
                        newFile.CloseEntry();

                        // Archive the files that where added to the zip file by moving
                        File.Move(pdfName, archiveDir + epochStr + Path.GetFileName(pdfName));
                    }

                    newFile.IsStreamOwner = true;
                    newFile.Close();

                    return zipfile;
                }

                // When there is no matching PDF, the XML path is returned unchanged and sent as it
                // is.
                return xmlFile;
            }
            catch (Exception ex)
            {
                Logger log = new Logger(settings);
                log.AppendToLog(String.Format(strings.GetString("{0} ZIP creation failed: "), sendFormat) + ex.Message.ToString() + ex.StackTrace.ToString(), EventLogEntryType.Error);
                CloseZip(newFile);
                return null;
            }
        }

        /// <summary>
        /// Sends invoices with given format by dispatching the correct helper method. Finvoice and Basware formats are packages whereas other formats rely on additional PDF files in the same directory
        /// </summary>
        /// <param name="sendFormat">Format of the invoice</param>
        /// <param name="apiKeys">ApiKeys to use</param>
        /// <param name="filePath">Path to the invoice file</param>
        /// <param name="companyName">Name of the sender company</param>
        public void Service_SendInvoice(string sendFormat, ApiKeys apiKeys, string filePath, string companyName)
        {
            // The logger uses a Settings object for the invoice's company, not the shared one.
            Logger log = new Logger(new Settings(apiKeys.company_uuid));

            if (!SettingsOk())
            {
                log.AppendToLog(String.Format(strings.GetString("Please fill in all settings for company {0}"), companyName), EventLogEntryType.Error);
                return;
            }

            //Dispatch for sending format specific methods to send invoice
            string format = sendFormat.ToLower();

            if (format == "finvoice")//supported formats but sent differently
            {
                Service_SendInvoice_Finvoice(apiKeys, filePath, companyName);
            }
            else if (format == "finvoicemultiple")
            {
                Service_SendInvoice_Generic(apiKeys, filePath, companyName, format);
            }
            else if (format == "liinos")
            {
                if (Path.GetExtension(filePath).ToLower() == ".xml")
                {
                    // Pauses before reading the Liinos files. A null ZIP result is logged as an
                    // error here.
                    Thread.Sleep(3000);
                    string zippedFilePath = ZipLiinos(filePath);

                    if (string.IsNullOrEmpty(zippedFilePath))
                    {
                        log.AppendToLog(String.Format(strings.GetString("Error creating ZIP file for {0}, files missing?"), sendFormat), EventLogEntryType.Error);
                        return;
                    }

                    Service_SendInvoice_Generic(apiKeys, zippedFilePath, companyName, format);
                }
                else
                {
                    Service_SendInvoice_Generic(apiKeys, filePath, companyName, format);
                }
            }
            else if(Array.IndexOf(Constants.SUPPORTED_INVOICE_FORMATS, format) != -1)
            {
                //We expect the format to be unifi compatible XML and a PDF of the invoice with the same name exists in the same directory

                //Support any file extension or type for the payload
                
                if (Path.GetExtension(filePath).ToLower() == ".xml" )
                {
                    Thread.Sleep(2000);
                    // A null result returns without logging here; the ZIP failure was already
                    // logged inside ZipGeneric.
                    string zippedFilePath = ZipGeneric(filePath, sendFormat);

                    if (string.IsNullOrEmpty(zippedFilePath))
                    {
                        return; //audit printings etc or non-PDF type invoices, do not notify of failure to pickup PDF
                    }
                    // If no PDF was found, the path passed here is still the original XML.
                    Service_SendInvoice_Generic(apiKeys, zippedFilePath, companyName, format);
                }
                else
                {
                    Service_SendInvoice_Generic(apiKeys, filePath, companyName, format);

                }
            }
            else
            {
                log.AppendToLog(String.Format(strings.GetString("Please specify a valid sending format for company {0}"), companyName), EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Send Finvoice to Pelrivel
        /// </summary>
        /// <param name="apiKeys">ApiKeys to use</param>
        /// <param name="filePath">Path to the Finvoice file</param>
        /// <param name="companyName">Name of the sender company</param>
        public void Service_SendInvoice_Finvoice(ApiKeys apiKeys, string filePath, string companyName)
        {
            string archiveDir = Path.GetDirectoryName(filePath).ToString() + "\\Archive\\";
            int epoch = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            string epochStr = epoch.ToString() + "_";
            Logger log = new Logger(new Settings(apiKeys.company_uuid));

            // Nothing is read or moved unless the archive folder exists or can be created.
            if (CreateDir(archiveDir))
            {
                try
                {                  
                    FinvoiceTrx finvoice = new FinvoiceTrx();
                    if (Path.GetExtension(filePath).ToLower() == ".zip")
                    {
                        finvoice.filenames = new string[] { Path.GetFileName(filePath.ToLower()) };
                        // Bytes are read into memory before the move, so the queued job does not
                        // depend on the file staying in place.
                        finvoice.files = new byte[][] { File.ReadAllBytes(filePath) };
                        File.Move(filePath, archiveDir + epochStr + finvoice.filenames[0]);
                    }
                    //Otherwise single xml send initial check for no attachment has been done in service main loop
                    else
                    {
                        //Check if xml and pdf exists. If it exists send it otherwise just send the xml.
                        string pdfName = Path.GetDirectoryName(filePath).ToString() + "\\" + Path.GetFileNameWithoutExtension(filePath).ToString() + ".pdf";

                        if (File.Exists(pdfName))
                        {
                            log.AppendToLog(strings.GetString("PDF found") + " (" + Path.GetFileName(pdfName) + ")");
                            // The XML is always element 0 and the PDF element 1, and the archive
                            // moves below rely on that order.
                            finvoice.filenames = new string[] { Path.GetFileName(filePath.ToLower()), Path.GetFileName(pdfName.ToLower()) };
                            finvoice.files = new byte[][] { File.ReadAllBytes(filePath), File.ReadAllBytes(pdfName) };
                            // Archive names use the lowercased file names.
                            File.Move(filePath, archiveDir + epochStr + finvoice.filenames[0]);
                            File.Move(pdfName, archiveDir + epochStr + finvoice.filenames[1]);
                        }
                        else
                        {
                            finvoice.filenames = new string[] { Path.GetFileName(filePath.ToLower()) };
                            finvoice.files = new byte[][] { File.ReadAllBytes(filePath) };
                            File.Move(filePath, archiveDir + epochStr + finvoice.filenames[0]);
                        }
                    }
                    SendFinvoice invoiceJob = new SendFinvoice(this, apiKeys, finvoice);

                    // Sending runs later on the sender worker. Failures after this point are not
                    // reported by this method.
                    SenderWorker.AddJob(invoiceJob);
                }
                catch (Exception ex)
                {
                    log.AppendToLog(strings.GetString("Error opening files!") + " " + ex.Message + ex.StackTrace, EventLogEntryType.Error);
                }
            }
        }

        /// <summary>
        /// Send a generic invoice package to Pelrivel
        /// </summary>
        /// <param name="apiKeys">ApiKeys to use</param>
        /// <param name="filePath">Path to the Finvoice file</param>
        /// <param name="companyName">Name of the sender company</param>
        public void Service_SendInvoice_Generic(ApiKeys apiKeys, string filePath, string companyName, string format)
        {
            Settings s = new Settings(apiKeys.company_uuid);
            Logger log = new Logger(s);

            // Generic packages are always archived under the company OutDir, even when the file is
            // a temp ZIP.
            string archiveDir = s.GetUserCompanySetting("OutDir").Value.ToString() + "\\Archive\\";
            int epoch = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            string epochStr = epoch.ToString() + "_";

            if (CreateDir(archiveDir))
            {
                try
                {
                    FileAttachment attachment = new FileAttachment();
                    attachment.filename = Path.GetFileName(filePath.ToLower());
                    attachment.file = File.ReadAllBytes(filePath);
                    // The file is read before it is moved. If the move throws, no job is queued.
                    File.Move(filePath, archiveDir + epochStr + attachment.filename);
                    SendGenericInvoice invoiceJob = new SendGenericInvoice(this, apiKeys, attachment);

                    SenderWorker.AddJob(invoiceJob);
                }
                catch (Exception ex)
                {
                    log.AppendToLog(strings.GetString("Error opening files: ") + ex.Message + ex.StackTrace, EventLogEntryType.Error);
                }
            }
        }

    }
}
