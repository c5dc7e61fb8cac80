/*
 * Prepares and inspects the machine-wide state that the service tests run against. On first use,
 * the static constructor does the setup: it saves any existing config.xml, records the current
 * length of the monthly log, starts a Python operator API on a free loopback port, and writes a
 * plain config.xml and a stats.xml that point the client at that API. Tests then add companies
 * through Settings, poll the log from the recorded offset and read the operator's store folders.
 * They can also swap the client's server URL for a local HTTP responder. A cleanup handler on
 * domain unload and process exit kills the Python process and restores the saved config.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Pelrivel.PelrivelChicagoApi;
using VAkos;

namespace Pelrivel.Tests
{
    /// <summary>
    /// Lays out the machine before Core starts: config.xml in the ProgramData folder in its plain,
    /// not yet migrated form (a stats.xml beside it), and the operator's stand-in on a free local
    /// port. Whatever config.xml was there before is put back when the test run ends.
    /// </summary>
    internal static class TestEnv
    {
        /// <summary>
        /// Written in plain form into config.xml. The start test expects startup to turn it into an
        /// ENC: value and to key the user element by a SHA-256 hash.
        /// </summary>
        public const string ApiKey = "3f2a9c1e-5b7d-4e8f-9a0b-1c2d3e4f5a6b";
        /// <summary>
        /// The uuid of the watched company. Its element name uses the uuid with the dashes removed.
        /// </summary>
        public const string WatchedUuid = "0a0a0a0a-1111-2222-3333-444444444444";
        /// <summary>
        /// A fresh temp root for each run, so folders from earlier runs never mix with this one.
        /// </summary>
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "pelrivel-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Passed to the Python process as --store. Sent() and Inbound() read and write
        /// &lt;uuid&gt;/sent and &lt;uuid&gt;/inbound beneath it.
        /// </summary>
        public static readonly string Store = Path.Combine(Root, "store");
        public static readonly string WatchedOut = Path.Combine(Root, "watched");
        /// <summary>
        /// This is the real config in the application data folder, which the static constructor
        /// overwrites and cleanUp puts back.
        /// </summary>
        public static readonly string ConfigPath = Path.Combine(Constants.APP_DATA_DIR, "config.xml");
        public static readonly string RepoRoot = FindRepoRoot();
        /// <summary>
        /// The name follows the log_yyyy_MM.txt pattern and is computed once, when the class loads.
        /// </summary>
        private static readonly string LogPath = Path.Combine(Constants.APP_DATA_DIR, string.Format("log_{0}.txt", DateTime.Now.ToString("yyyy_MM")));
        /// <summary>
        /// Byte length of the log before this run, or 0 when no log exists yet. Log() starts
        /// reading here, so it sees only this run's lines.
        /// </summary>
        private static readonly long LogStart;
        /// <summary>
        /// The Python operator process, which cleanUp kills.
        /// </summary>
        private static Process standIn;

        static TestEnv()
        {
            Directory.CreateDirectory(WatchedOut);
            Directory.CreateDirectory(Constants.APP_DATA_DIR);
            // The existing config is copied aside before it is overwritten, and cleanUp copies it
            // back.
            string saved = ConfigPath + ".before-tests";
            if (File.Exists(ConfigPath))
                File.Copy(ConfigPath, saved, true);
            LogStart = File.Exists(LogPath) ? new FileInfo(LogPath).Length : 0;

            // FreePort releases the port before Python binds it. WaitForPort then polls for up to
            // 15 seconds, and its result is not checked here.
            int port = FreePort();
            standIn = Start("python3", string.Format("\"{0}\" --port {1} --store \"{2}\"", Path.Combine(RepoRoot, "stubs", "operator", "operator_api.py"), port, Store));
            WaitForPort(port);

            // The unmigrated user element name: ID plus the key with the dashes removed.
            string user = "ID" + ApiKey.Replace("-", "");
            // ApiUrl points at the local port. IDnouuid has no CompanyUuid, and the watched
            // company has AutoSendReceive set with OutDir at WatchedOut.
            File.WriteAllText(ConfigPath, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Settings>\n" +
                "  <LastEnv value=\"TESTS\" />\n  <LastApiKey value=\"" + ApiKey + "\" />\n" +
                "  <ApiUrl value=\"http://127.0.0.1:" + port + "/\" />\n  <Language value=\"en\" />\n  <SendThreads value=\"2\" />\n" +
                "  <TESTS>\n    <" + user + ">\n      <ApiKey value=\"" + ApiKey + "\" />\n      <VendorApiKey value=\"vendor-key\" />\n" +
                "      <Companies>\n        <IDnouuid>\n          <CompanyName value=\"No Uuid Oy\" />\n        </IDnouuid>\n" +
                "        <ID" + WatchedUuid.Replace("-", "") + ">\n          <CompanyUuid value=\"" + WatchedUuid + "\" />\n" +
                "          <CompanyName value=\"Watched Oy\" />\n          <AutoSendReceive value=\"true\" />\n" +
                "          <SendFormat value=\"finvoice\" />\n          <OutDir value=\"" + WatchedOut + "\" />\n" +
                "        </ID" + WatchedUuid.Replace("-", "") + ">\n      </Companies>\n    </" + user + ">\n  </TESTS>\n</Settings>\n");
            // Written so that the start test can check that startup removes it.
            File.WriteAllText(Path.Combine(Constants.APP_DATA_DIR, "stats.xml"), "<stats />");

            EventHandler cleanUp = (s, e) =>
            {
                // Kill throws if the process has already exited or was killed. The exception is
                // swallowed so the config restore still runs.
                try { standIn.Kill(); } catch (Exception) { }
                // When no config existed before, nothing was saved and the test config stays.
                // File.Delete does nothing when the file is missing.
                if (File.Exists(saved))
                    File.Copy(saved, ConfigPath, true);
                File.Delete(saved);
            };
            // Both events are hooked so cleanup happens however the run ends. cleanUp can run
            // twice: the second Kill is caught, and the saved file is gone by then.
            AppDomain.CurrentDomain.DomainUnload += cleanUp;
            AppDomain.CurrentDomain.ProcessExit += cleanUp;
        }

        /// <summary>Touching the class lays out the machine once; every test class calls it first.</summary>
        public static void Init()
        {
        }

        public static Process Start(string file, string arguments)
        {
            // UseShellExecute must be false for the streams to be redirected. BeginErrorReadLine
            // reads stderr in the background.
            var info = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            var process = Process.Start(info);
            process.BeginErrorReadLine();
            return process;
        }

        public static int FreePort()
        {
            // Binding to port 0 lets the OS pick a free loopback port. The listener is stopped so
            // the caller can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static bool WaitForPort(int port)
        {
            // Each try opens and closes a TCP connection. A refused connection raises
            // SocketException, which counts as not ready yet.
            return WaitFor(() => { try { new TcpClient("127.0.0.1", port).Close(); return true; } catch (SocketException) { return false; } }, 15);
        }

        public static bool WaitFor(Func<bool> condition, int seconds = 30)
        {
            // Checks the condition, then checks again every 200 ms. It returns false only when the
            // condition still fails after the deadline, and it always checks at least once.
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    return false;
                Thread.Sleep(200);
            }
            return true;
        }

        /// <summary>What this test run has written to the monthly log file.</summary>
        public static string Log()
        {
            // Returns an empty string until the service has created the month's log.
            if (!File.Exists(LogPath))
                return "";
            // FileShare.ReadWrite lets the file be read while the service still holds it open for
            // writing.
            using (var stream = new FileStream(LogPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Seek(LogStart, SeekOrigin.Begin);
                return new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            }
        }

        public static void AssertLogged(string text, int seconds = 30)
        {
            // On timeout, the error includes this run's whole log to help diagnose the failure.
            if (!WaitFor(() => Log().Contains(text), seconds))
                throw new Xunit.Sdk.XunitException("Not logged: " + text + "\n" + Log());
        }

        /// <summary>A new company with its settings (name, value pairs); returns its uuid.</summary>
        public static string NewCompany(params string[] settings)
        {
            string uuid = Guid.NewGuid().ToString();
            var s = new Settings(uuid);
            s.GetUserCompanySetting("CompanyUuid").Value = uuid;
            // The name defaults to the first 8 characters of the uuid. The arguments are read as
            // pairs, so NewCompany("OutDir", dir) sets OutDir to dir, and an odd count would index
            // past the end.
            s.GetUserCompanySetting("CompanyName").Value = uuid.Substring(0, 8);
            for (int i = 0; i < settings.Length; i += 2)
                s.GetUserCompanySetting(settings[i]).Value = settings[i + 1];
            s.SaveSettings();
            return uuid;
        }

        /// <summary>A root-level setting, such as SMTP/Server, written to config.xml.</summary>
        public static void SetRootSetting(string path, string value)
        {
            var s = new Settings();
            ConfigSetting setting = s.conf.Settings;
            // Walks the path segments from the root setting: "SMTP/Server" indexes SMTP, then
            // Server, and the last one gets the value.
            foreach (string name in path.Split('/'))
                setting = setting[name];
            setting.Value = value;
            s.SaveSettings();
        }

        /// <summary>The names of the files in a folder, in order.</summary>
        public static string[] Names(string dir)
        {
            return Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }

        public static string Folder(string name)
        {
            // The given name plus 8 hex characters of a new GUID, for example "out-1a2b3c4d", so
            // repeated names don't collide.
            string path = Path.Combine(Root, name + "-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>The keys StartFileWatcher and the receive worker build for a company.</summary>
        public static ApiKeys Keys(string uuid)
        {
            return new ApiKeys { user_api_key = Core.Instance.SessionApiKey, company_uuid = uuid, client_version = Core.Instance.getVersion() };
        }

        public static string Finvoice(string invoiceNr)
        {
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<Finvoice Version=\"3.0\">\n" +
                "  <SellerPartyDetails><SellerPartyIdentifier>1234567-8</SellerPartyIdentifier><SellerOrganisationName>Seller Oy</SellerOrganisationName></SellerPartyDetails>\n" +
                "  <BuyerPartyDetails><BuyerOrganisationName>Buyer Ab</BuyerOrganisationName></BuyerPartyDetails>\n" +
                (invoiceNr == null ? "" : "  <InvoiceDetails><InvoiceNumber>" + invoiceNr + "</InvoiceNumber></InvoiceDetails>\n") +
                "</Finvoice>\n";
        }

        /// <summary>Puts an invoice (XML and a PDF) into the company's inbound folder in the stand-in, as
        /// arrived a minute ago.</summary>
        public static void Inbound(string uuid, string id, string invoiceNr, string pdf = "%PDF-1.4 image\n")
        {
            string dir = Path.Combine(Store, uuid, "inbound");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, id + ".pdf"), pdf);
            File.WriteAllText(Path.Combine(dir, id + ".xml"), Finvoice(invoiceNr));
            // Only the XML's write time is moved back. The PDF keeps the current time.
            File.SetLastWriteTime(Path.Combine(dir, id + ".xml"), DateTime.Now.AddMinutes(-1));
        }

        /// <summary>Sent invoices the stand-in holds for a company: folder per id.</summary>
        public static string[] Sent(string uuid)
        {
            string dir = Path.Combine(Store, uuid, "sent");
            // A company with nothing sent yet has no sent folder, so an empty array is returned
            // instead.
            return Directory.Exists(dir) ? Directory.GetDirectories(dir) : new string[0];
        }

        /// <summary>Runs a round with the client pointed at a local server that answers every call
        /// with the HTTP status and SOAP body given, where {0} stands for the method's name.</summary>
        public static void Answering(int status, string body, Action round)
        {
            Core.Instance.ToServerTime(DateTime.Now);
            // The client is pointed at a fresh local port while the operator process keeps running
            // untouched.
            string url = "http://127.0.0.1:" + FreePort() + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    // Each request gets the given status and body, with {0} filled from the last
                    // '/' segment of the quoted SOAPAction header, so "a/b/Method" gives Method.
                    while (true)
                    {
                        HttpListenerContext context = listener.GetContext();
                        byte[] data = Encoding.UTF8.GetBytes("<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" " +
                            "xmlns:SOAP-ENC=\"http://schemas.xmlsoap.org/soap/encoding/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" " +
                            "xmlns:tns=\"https://secure.pelrivel.com/\"><SOAP-ENV:Body SOAP-ENV:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\">" +
                            string.Format(body, context.Request.Headers["SOAPAction"].Trim('"').Split('/').Last()) + "</SOAP-ENV:Body></SOAP-ENV:Envelope>");
                        context.Response.StatusCode = status;
                        context.Response.ContentType = "text/xml; charset=utf-8";
                        context.Response.OutputStream.Write(data, 0, data.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            string apiUrl = Core.Instance.m_server.Url;
            // The original URL is restored in finally, so later tests reach the operator again
            // even if the round throws.
            Core.Instance.m_server.Url = url;
            try
            {
                round();
            }
            finally
            {
                Core.Instance.m_server.Url = apiUrl;
                listener.Close();
            }
        }

        public static object Call(object target, string method, params object[] args)
        {
            // Includes non-public instance methods, so tests can call handlers such as OnStop and
            // OnError.
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }

        private static string FindRepoRoot()
        {
            // Walks up from the test binaries' folder to the first one holding a stubs folder.
            // TrimEnd drops a trailing separator so that GetDirectoryName moves up a level instead
            // of only removing that separator.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return dir;
        }
    }
}
