/*
 * Runs the service end to end against the local operator API that TestEnv starts. One class
 * fixture builds and starts the service once, and every test in the class shares it. The send
 * tests drive it either through its directory watcher or by calling
 * Core.Instance.Service_SendInvoice directly. They judge the outcome by this run's log, the
 * operator's sent store and each out folder's Archive subfolder. Because the tests share one
 * running service and one Core.Instance, the orderer moves the stop test to the end so the earlier
 * tests still find live workers.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace Pelrivel.Tests
{
    /// <summary>
    /// The service as Main creates it, started as the service manager starts it; its watcher and
    /// sender worker serve the send tests, and the stop test runs last.
    /// </summary>
    public class RunningService
    {
        /// <summary>
        /// Kept so the watcher test can read the private watcher list by reflection, and so the
        /// stop test can call OnStop on the same instance that was started.
        /// </summary>
        public readonly global::PelrivelService.PelrivelService Service;

        public RunningService()
        {
            // Must come first, because it writes config.xml and starts the operator API before the
            // service constructor reads them.
            TestEnv.Init();
            Service = new global::PelrivelService.PelrivelService();
            // xUnit builds a class fixture once and shares it with every test in ServiceTests, so
            // the service starts only once for the whole class.
            Service.RunInConsole();
        }
    }

    /// <summary>
    /// Orders a class's test cases so that those whose method name begins with Stop come after all
    /// the others.
    /// </summary>
    public class StopLastOrderer : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            // OrderBy on a bool puts false before true and keeps equal keys in their incoming
            // order, so the other tests keep their order and the Stop test follows them.
            return testCases.OrderBy(t => t.TestMethod.Method.Name.StartsWith("Stop"));
        }
    }

    /// <summary>
    /// The orderer is named by strings, which must match StopLastOrderer's full type name and this
    /// assembly's name.
    /// </summary>
    [TestCaseOrderer("Pelrivel.Tests.StopLastOrderer", "Pelrivel.Tests")]
    public class ServiceTests : IClassFixture<RunningService>
    {
        private readonly RunningService running;

        public ServiceTests(RunningService running)
        {
            this.running = running;
        }

        /// <summary>
        /// Lists every file the operator holds as sent for a company, flattened across its per-id
        /// folders and without each folder's meta.json, sorted ordinally so it can be compared with
        /// fixed arrays.
        /// </summary>
        private static string[] SentFiles(string uuid)
        {
            return TestEnv.Sent(uuid).SelectMany(TestEnv.Names).Where(n => n != "meta.json").OrderBy(n => n, System.StringComparer.Ordinal).ToArray();
        }

        private static string[] Archived(string outDir)
        {
            // Archived names carry a prefix up to the first underscore. Splitting with a limit of
            // 2 keeps the rest whole, so "x_my_file.pdf" gives "my_file.pdf". A name without an
            // underscore makes [1] throw.
            return TestEnv.Names(Path.Combine(outDir, "Archive")).Select(n => n.Split(new[] { '_' }, 2)[1]).OrderBy(n => n, System.StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void Start_LogsStartAndMissingUuid_WithTheConfigMigrated()
        {
            // The second argument is the wait in seconds. Startup lines should already be in the
            // log, so a one-second wait keeps a failure quick.
            TestEnv.AssertLogged("[NOTICE] Service started", 1);
            // The config's IDnouuid company has no CompanyUuid, which should produce exactly this
            // line.
            TestEnv.AssertLogged("NO COMPANY UUID FOUND FOR COMPANY ID IDnouuid, PLEASE CHECK CONFIGURATION", 1);
            TestEnv.AssertLogged("Monitoring directory '" + TestEnv.WatchedOut + "' for company 'Watched Oy'", 1);
            // Log() covers only this run, so exceptions logged by earlier runs on the machine
            // don't fail this check.
            Assert.DoesNotContain("[ERROR] Exception: ", TestEnv.Log());

            // Starting the service is expected to have migrated config.xml: keys get an ENC:
            // prefix, and the user element is renamed.
            XElement root = XDocument.Load(TestEnv.ConfigPath).Root;
            Assert.StartsWith("ENC:", root.Element("LastApiKey").Attribute("value").Value);
            // TestEnv wrote the element as ID plus the key without dashes. After migration its
            // name is ID plus the SHA-256 hex of that string, and the plain ApiKey child is gone.
            XElement user = root.Element("TESTS").Element("ID" + ConfigProtector.Sha256Hex(TestEnv.ApiKey.Replace("-", "")));
            Assert.NotNull(user);
            Assert.Null(user.Element("ApiKey"));
            Assert.StartsWith("ENC:", user.Element("VendorApiKey").Attribute("value").Value);
            // TestEnv wrote stats.xml before start, so its absence shows that startup removed it.
            Assert.False(File.Exists(Path.Combine(Constants.APP_DATA_DIR, "stats.xml")));
            Assert.Equal(TestEnv.ApiKey, Core.Instance.SessionApiKey);
        }

        [Fact]
        public void Send_FileCreatedInOutDir_IsSentOnceWithItsPdfAndArchived_AlsoAfterAWatcherError()
        {
            // aFileWatcherInstance is private, so it is read by reflection. The last watcher in
            // the list is the one that gets the error.
            var watchers = (System.Collections.ArrayList)typeof(global::PelrivelService.PelrivelService).GetField("aFileWatcherInstance", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(running.Service);
            // The buffer-overflow error is raised first so the test shows that files created after
            // a watcher error are still picked up.
            TestEnv.Call(watchers[watchers.Count - 1], "OnError", new ErrorEventArgs(new InternalBufferOverflowException()));
            File.WriteAllText(Path.Combine(TestEnv.WatchedOut, "w1.pdf"), "%PDF-1.4 w1\n");
            File.WriteAllText(Path.Combine(TestEnv.WatchedOut, "w1.xml"), TestEnv.Finvoice("W-1"));

            TestEnv.AssertLogged("[Watched Oy] File w1.xml successfully sent, invoice(s) created");
            Assert.Equal(new[] { "w1.pdf", "w1.xml" }, Archived(TestEnv.WatchedOut));
            Assert.Equal(new[] { "w1.pdf", "w1.xml" }, SentFiles(TestEnv.WatchedUuid));
            // Exactly one "Found file" line for w1.xml shows the file was picked up once and not
            // twice.
            Assert.Single(Regex.Matches(TestEnv.Log(), Regex.Escape("Found file " + Path.Combine(TestEnv.WatchedOut, "w1.xml"))));
        }

        [Fact]
        public void Send_DispatchesByFormat()
        {
            string outDir = TestEnv.Folder("out");
            // Each test gets its own folder and company uuid. SentFiles and Archived then see only
            // its files, even though the operator store and the log are shared.
            string uuid = TestEnv.NewCompany("OutDir", outDir);
            File.WriteAllText(Path.Combine(outDir, "m1.xml"), TestEnv.Finvoice("M-1"));
            File.WriteAllText(Path.Combine(outDir, "t1.xml"), TestEnv.Finvoice("T-1"));
            File.WriteAllText(Path.Combine(outDir, "t1.pdf"), "%PDF-1.4 t1\n");

            // With teapps, t1.xml and its same-named t1.pdf are expected to go out as t1.zip.
            Core.Instance.Service_SendInvoice("teapps", TestEnv.Keys(uuid), Path.Combine(outDir, "t1.xml"), "Dispatch Oy");
            TestEnv.AssertLogged("File t1.zip successfully sent");
            Core.Instance.Service_SendInvoice("finvoicemultiple", TestEnv.Keys(uuid), Path.Combine(outDir, "m1.xml"), "Dispatch Oy");
            TestEnv.AssertLogged("File m1.xml successfully sent");
            // x.xml is never created, so this call only exercises the rejection of an unknown
            // format.
            Core.Instance.Service_SendInvoice("nosuchformat", TestEnv.Keys(uuid), Path.Combine(outDir, "x.xml"), "Dispatch Oy");
            TestEnv.AssertLogged("Please specify a valid sending format for company Dispatch Oy", 1);

            // The operator's sent store holds t1.pdf and t1.xml rather than t1.zip, while the
            // archive keeps the zip as well.
            Assert.Equal(new[] { "m1.xml", "t1.pdf", "t1.xml" }, SentFiles(uuid));
            Assert.Equal(new[] { "m1.xml", "t1.pdf", "t1.xml", "t1.zip" }, Archived(outDir));
        }

        [Fact]
        public void Send_Liinos_ZipsTheReferencedPdfs_AndRefusesOneOutsideTheFolderOrMissing()
        {
            string outDir = TestEnv.Folder("liinos");
            string uuid = TestEnv.NewCompany("OutDir", outDir);
            // Two invoices: L-1 references {0} as PID and b.pdf as DID, and L-2 references c.pdf.
            // {0} lets each round put a different file in the first reference.
            string liinos = "<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\">\n<SOAP-ENV:Body>\n" +
                "<Liinos_XML><Data><Header Type=\"\"><InvoiceNumber>L-1</InvoiceNumber><References>" +
                "<Reference Type=\"PID\"><Ref>{0}</Ref></Reference><Reference Type=\"DID\"><Ref>b.pdf</Ref></Reference>" +
                "</References></Header></Data></Liinos_XML>\n<Liinos_XML><Data><Header Type=\"\"><InvoiceNumber>L-2</InvoiceNumber><References>" +
                "<Reference Type=\"DID\"><Ref>c.pdf</Ref></Reference></References></Header></Data></Liinos_XML>\n</SOAP-ENV:Body>\n</SOAP-ENV:Envelope>\n";
            File.WriteAllText(Path.Combine(outDir, "a.pdf"), "%PDF-1.4 a\n");
            File.WriteAllText(Path.Combine(outDir, "b.pdf"), "%PDF-1.4 b\n");
            File.WriteAllText(Path.Combine(outDir, "c.pdf"), "%PDF-1.4 c\n");
            File.WriteAllText(Path.Combine(outDir, "l1.xml"), string.Format(liinos, "a.pdf"));

            Core.Instance.Service_SendInvoice("liinos", TestEnv.Keys(uuid), Path.Combine(outDir, "l1.xml"), "Liinos Oy");
            // The zip is named after the format, not after the XML file.
            TestEnv.AssertLogged("File liinos.zip successfully sent");
            Assert.Equal(new[] { "a.pdf", "b.pdf", "c.pdf", "l1.xml" }, SentFiles(uuid));
            Assert.Equal(new[] { "a.pdf", "b.pdf", "c.pdf", "l1.xml", "liinos.zip" }, Archived(outDir));

            File.WriteAllText(Path.Combine(TestEnv.Root, "outside.pdf"), "%PDF-1.4 outside\n");
            // b.pdf is written again because the first round moved it into Archive.
            File.WriteAllText(Path.Combine(outDir, "b.pdf"), "%PDF-1.4 b\n");
            // "../outside.pdf" points out of the out folder, so the send must be refused, l2.xml
            // must stay in place and the outside file must be left alone.
            File.WriteAllText(Path.Combine(outDir, "l2.xml"), string.Format(liinos, "../outside.pdf"));
            Core.Instance.Service_SendInvoice("liinos", TestEnv.Keys(uuid), Path.Combine(outDir, "l2.xml"), "Liinos Oy");
            TestEnv.AssertLogged("Error creating ZIP file for liinos, files missing?", 1);
            Assert.True(File.Exists(Path.Combine(outDir, "l2.xml")));
            Assert.True(File.Exists(Path.Combine(TestEnv.Root, "outside.pdf")));

            File.WriteAllText(Path.Combine(outDir, "l3.xml"), string.Format(liinos, "missing.pdf"));
            Core.Instance.Service_SendInvoice("liinos", TestEnv.Keys(uuid), Path.Combine(outDir, "l3.xml"), "Liinos Oy");
            Assert.True(File.Exists(Path.Combine(outDir, "l3.xml")));
            // Only one sent folder exists, which shows that neither refused round reached the
            // operator.
            Assert.Single(TestEnv.Sent(uuid));
        }

        [Fact]
        public void Send_XmlWithoutPdf_IsSentAsItIs()
        {
            string outDir = TestEnv.Folder("xml");
            string uuid = TestEnv.NewCompany("OutDir", outDir);
            File.WriteAllText(Path.Combine(outDir, "x1.xml"), TestEnv.Finvoice("X-1"));

            // There is no x1.pdf, so even with teapps the XML goes out alone and no zip is made.
            Core.Instance.Service_SendInvoice("teapps", TestEnv.Keys(uuid), Path.Combine(outDir, "x1.xml"), "Xml Oy");
            TestEnv.AssertLogged("File x1.xml successfully sent");
            Assert.Equal(new[] { "x1.xml" }, SentFiles(uuid));
            Assert.Equal(new[] { "x1.xml" }, Archived(outDir));
        }

        [Fact]
        public void Send_XmlWithoutInvoiceNumber_IsLoggedAsFailedWithTheReason()
        {
            string outDir = TestEnv.Folder("fail");
            string uuid = TestEnv.NewCompany("OutDir", outDir);
            // null leaves out InvoiceDetails entirely.
            File.WriteAllText(Path.Combine(outDir, "n1.xml"), TestEnv.Finvoice(null));

            Core.Instance.Service_SendInvoice("finvoice", TestEnv.Keys(uuid), Path.Combine(outDir, "n1.xml"), "Fail Oy");
            TestEnv.AssertLogged("File n1.xml failed to send: ERROR: no invoice number in n1.xml");
            Assert.Empty(TestEnv.Sent(uuid));
        }

        [Fact]
        public void Stop_StopsTheWorkersAndLogs()
        {
            // OnStop isn't public, so it is called by reflection. The orderer keeps this test last
            // because later sends would find the workers stopped.
            TestEnv.Call(running.Service, "OnStop");

            Assert.True(Core.Instance.SenderWorker.IsStoppedAndCompleted());
            Assert.True(Core.Instance.IsSafeToKillProcess());
            TestEnv.AssertLogged("[NOTICE] Service stopped", 1);
        }
    }
}
