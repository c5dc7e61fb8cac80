/*
 * Drives receive and backup rounds of ReceiveInvoiceWorker against the server behind
 * Core.Instance.m_server, invoking the round methods by name through TestEnv.Call. The tests check
 * folders, file names, log lines and the per-company windows LastRec and LastDownloadSent.
 * Invoices are seeded through TestEnv.Inbound or SendForBackup, and files under TestEnv.Store are
 * edited to change their time or state. Rewind moves a saved window back so a later round lists
 * the same invoices again. Root settings that a test changes are reset in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Pelrivel.PelrivelChicagoApi;
using Xunit;

namespace Pelrivel.Tests
{
    /// <summary>
    /// Receive and backup rounds, run by ReceiveInvoiceWorker as OnStart creates it for a company.
    /// </summary>
    public class ReceiveTests
    {
        public ReceiveTests()
        {
            TestEnv.Init();
        }

        private static void Receive(string uuid)
        {
            // global:: selects the top-level PelrivelService namespace rather than the API client
            // class of that name imported by the using directive.
            TestEnv.Call(new global::PelrivelService.ReceiveInvoiceWorker(Core.Instance, uuid), "GetInvoicesForCompany", uuid);
        }

        private static void Backup(string uuid)
        {
            TestEnv.Call(new global::PelrivelService.ReceiveInvoiceWorker(Core.Instance, uuid), "BackupInvoicesForCompany", uuid);
        }

        /// <summary>Sets a company's saved window start an hour back, so the next round lists again.</summary>
        private static void Rewind(string uuid, string setting)
        {
            var s = new Settings(uuid);
            // Written in invariant culture, a format GetUserCompanyDateTime reads back.
            s.GetUserCompanySetting(setting).Value = DateTime.Now.AddHours(-1).ToString(CultureInfo.InvariantCulture);
            s.SaveSettings();
        }

        private static int ThreadsRunning()
        {
            // Reads Core's private count of running threads by reflection, so a test can check
            // that a failed round leaves the count where it was.
            return (int)typeof(Core).GetField("_threadsRunning", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Core.Instance);
        }

        private static string Prefix(string uuid)
        {
            // A company's log lines start with the first 8 characters of its uuid in brackets,
            // e.g. "[1a2b3c4d] ".
            return "[" + uuid.Substring(0, 8) + "] ";
        }

        [Fact]
        public void Receive_WritesEachInvoiceIntoItsFolder_AndSavesLastRec()
        {
            string inDir = TestEnv.Folder("in");
            string uuid = TestEnv.NewCompany("ReceiveFormat", "finvoice", "InDir", inDir);
            TestEnv.Inbound(uuid, "A", "R-1");
            // The slash in R/2 cannot go into a folder name, and the assertions expect it dropped,
            // giving the folder 12345678_R2.
            TestEnv.Inbound(uuid, "B", "R/2");

            Receive(uuid);

            // Each invoice gets its own folder, the fixed prefix 12345678_ plus its number,
            // holding the XML and the image named after the first Inbound argument.
            Assert.Equal(TestEnv.Finvoice("R-1"), File.ReadAllText(Path.Combine(inDir, "12345678_R-1", "A.xml")));
            Assert.True(File.Exists(Path.Combine(inDir, "12345678_R-1", "A.pdf")));
            Assert.True(File.Exists(Path.Combine(inDir, "12345678_R2", "B.xml")));
            Assert.True(File.Exists(Path.Combine(inDir, "12345678_R2", "B.pdf")));
            TestEnv.AssertLogged(Prefix(uuid) + "All invoices downloaded", 1);
            DateTime? lastRec = new Settings(uuid).GetUserCompanyDateTime("LastRec");
            // LastRec must be moved to about the end of this round.
            Assert.InRange(lastRec.Value, DateTime.Now.AddMinutes(-1), DateTime.Now);
        }

        [Fact]
        public void Receive_DatedWindow_StartsAtLastRec()
        {
            string inDir = TestEnv.Folder("in");
            string uuid = TestEnv.NewCompany("ReceiveFormat", "finvoice", "InDir", inDir,
                "LastRec", DateTime.Now.AddHours(-1).ToString(CultureInfo.InvariantCulture));
            TestEnv.Inbound(uuid, "old", "OLD-1");
            // Backdating the stored file by a day puts this invoice before LastRec, so only NEW-1
            // falls inside the window.
            File.SetLastWriteTime(Path.Combine(TestEnv.Store, uuid, "inbound", "old.xml"), DateTime.Now.AddDays(-1));
            TestEnv.Inbound(uuid, "new", "NEW-1");

            Receive(uuid);

            Assert.Equal(new[] { Path.Combine(inDir, "12345678_NEW-1") }, Directory.GetDirectories(inDir));
        }

        [Fact]
        public void Receive_AcceptedOnly_ListsOnlyAcceptedInvoices()
        {
            string inDir = TestEnv.Folder("in");
            string uuid = TestEnv.NewCompany("ReceiveFormat", "finvoice", "InDir", inDir, "DownloadAcceptedOnly", "true");
            TestEnv.Inbound(uuid, "yes", "ACC-1");
            // An empty .accepted file beside the stored invoice makes the server treat it as
            // accepted.
            File.WriteAllText(Path.Combine(TestEnv.Store, uuid, "inbound", "yes.accepted"), "");
            TestEnv.Inbound(uuid, "no", "ACC-2");

            Receive(uuid);

            Assert.Equal(new[] { Path.Combine(inDir, "12345678_ACC-1") }, Directory.GetDirectories(inDir));
        }

        [Fact]
        public void Receive_UnseenOnly_MarksThemSeen_SoTheNextRoundFindsNone()
        {
            string inDir = TestEnv.Folder("in");
            // LastRec is now, yet the first round still gets UN-1, so the unseen listing ignores
            // the window. The second round's empty result therefore comes only from the seen
            // marking.
            string uuid = TestEnv.NewCompany("ReceiveFormat", "finvoice", "InDir", inDir, "DownloadUnSeenOnly", "true",
                "LastRec", DateTime.Now.ToString(CultureInfo.InvariantCulture));
            TestEnv.Inbound(uuid, "U", "UN-1");

            Receive(uuid);
            Assert.True(File.Exists(Path.Combine(inDir, "12345678_UN-1", "U.xml")));
            TestEnv.AssertLogged(Prefix(uuid) + "OK: 1 invoice(s) marked as seen", 1);

            Receive(uuid);
            TestEnv.AssertLogged(Prefix(uuid) + "No new invoices found", 1);
        }

        [Fact]
        public void Receive_UseInvoiceIdForReceive_WritesFlat_PrefixingTheIdWhereTheFormatAllowsManyFiles()
        {
            string inDir = TestEnv.Folder("in");
            string finvoice = TestEnv.NewCompany("ReceiveFormat", "finvoice", "InDir", inDir, "UseInvoiceIdForReceive", "true");
            string teapps = TestEnv.NewCompany("ReceiveFormat", "teapps", "InDir", inDir, "UseInvoiceIdForReceive", "true");
            TestEnv.Inbound(finvoice, "F7", "FL-1");
            TestEnv.Inbound(teapps, "T7", "FL-2");

            Receive(finvoice);
            Receive(teapps);

            // Both companies write straight into inDir. The finvoice files carry the id as a
            // prefix (F7_F7), while the teapps files keep the plain id.
            Assert.Equal(new[] { "F7_F7.pdf", "F7_F7.xml", "T7.pdf", "T7.xml" }, TestEnv.Names(inDir));
        }

        [Fact]
        public void Receive_ConsistentFileNamesAndTiffImages_NameFilesByInvoiceNumber()
        {
            string inDir = TestEnv.Folder("in");
            string uuid = TestEnv.NewCompany("ReceiveFormat", "finvoice", "InDir", inDir, "ConsistentFileNames", "true", "InvoiceImagesAsTiff", "true");
            TestEnv.Inbound(uuid, "C", "CF/1");

            Receive(uuid);

            // The slash in CF/1 is dropped for both the folder name and the file names.
            Assert.Equal(new[] { "CF1.pdf", "CF1.xml" }, TestEnv.Names(Path.Combine(inDir, "12345678_CF1")));
        }

        [Fact]
        public void Receive_SameNameOtherSize_IsRenamedWithTheInvoiceNumber()
        {
            string inDir = TestEnv.Folder("in");
            string uuid = TestEnv.NewCompany("ReceiveFormat", "finvoice", "InDir", inDir);
            Directory.CreateDirectory(Path.Combine(inDir, "12345678_D-1"));
            File.WriteAllText(Path.Combine(inDir, "12345678_D-1", "D.pdf"), "an older file");
            // The new image differs in size from the existing D.pdf, so the old file stays and the
            // new one is written with the invoice number appended.
            TestEnv.Inbound(uuid, "D", "D-1", "%PDF-1.4 the new image\n");

            Receive(uuid);

            Assert.Equal("an older file", File.ReadAllText(Path.Combine(inDir, "12345678_D-1", "D.pdf")));
            Assert.Equal("%PDF-1.4 the new image\n", File.ReadAllText(Path.Combine(inDir, "12345678_D-1", "D_D-1.pdf")));
            TestEnv.AssertLogged("renamed to", 1);

            // Rounds that list the invoice again fall back to the id-suffixed name and rewrite it whole.
            for (int round = 0; round < 2; round++)
            {
                Rewind(uuid, "LastRec");
                Receive(uuid);
            }
            // After the two extra rounds, the whole image is found under the renamed name with the
            // id appended once more.
            Assert.Equal("%PDF-1.4 the new image\n", File.ReadAllText(Path.Combine(inDir, "12345678_D-1", "D_D-1_D.pdf")));
        }

        [Fact]
        public void Receive_InvoiceThatCouldNotBeSaved_IsOfferedAgainNextRound()
        {
            string inDir = TestEnv.Folder("in");
            string dated = TestEnv.NewCompany("ReceiveFormat", "finvoice", "InDir", inDir);
            string unseen = TestEnv.NewCompany("ReceiveFormat", "finvoice", "InDir", inDir, "DownloadUnSeenOnly", "true");
            TestEnv.Inbound(dated, "K", "K-1");
            TestEnv.Inbound(unseen, "U", "K-2");
            // A file where the invoice's folder goes stops the folder from being made.
            File.WriteAllText(Path.Combine(inDir, "12345678_K-1"), "");
            File.WriteAllText(Path.Combine(inDir, "12345678_K-2"), "");

            // Each company is received once while its folder is blocked and once after it is
            // freed. The invoice arrives only if a failed save neither moved the dated window past
            // K-1 nor marked K-2 seen.
            Receive(dated);
            Receive(unseen);
            File.Delete(Path.Combine(inDir, "12345678_K-1"));
            File.Delete(Path.Combine(inDir, "12345678_K-2"));
            Receive(dated);
            Receive(unseen);

            Assert.True(File.Exists(Path.Combine(inDir, "12345678_K-1", "K.xml")));
            Assert.True(File.Exists(Path.Combine(inDir, "12345678_K-2", "U.xml")));
        }

        [Fact]
        public void Rounds_OnAnEmptyListOrAServerFault_EndAndKeepTheirWindow()
        {
            string uuid = TestEnv.NewCompany("ReceiveFormat", "finvoice", "InDir", TestEnv.Folder("in"), "BackupDir", TestEnv.Folder("backup"));
            int running = ThreadsRunning();

            // An empty SOAP array answer must end the round as "No new invoices found" and still
            // save LastRec.
            TestEnv.Answering(200, "<tns:{0}Response><return xsi:type=\"SOAP-ENC:Array\" SOAP-ENC:arrayType=\"tns:InboundInvoiceParamsOutC[0]\"/></tns:{0}Response>", () => Receive(uuid));
            TestEnv.AssertLogged(Prefix(uuid) + "No new invoices found", 1);
            DateTime? lastRec = new Settings(uuid).GetUserCompanyDateTime("LastRec");
            Assert.NotNull(lastRec);

            TestEnv.Answering(500, "<SOAP-ENV:Fault><faultcode>SOAP-ENV:Server</faultcode><faultstring>Service unavailable</faultstring></SOAP-ENV:Fault>", () =>
            {
                Receive(uuid);
                Backup(uuid);
            });
            // A fault ends each round with the fault text logged once, leaves the thread count
            // unchanged, keeps LastRec as it was and never writes LastDownloadSent.
            Assert.Equal(2, Regex.Matches(TestEnv.Log(), Regex.Escape(Prefix(uuid) + "Exception: Service unavailable")).Count);
            Assert.Equal(running, ThreadsRunning());
            var settings = new Settings(uuid);
            Assert.Equal(lastRec, settings.GetUserCompanyDateTime("LastRec"));
            Assert.Null(settings.GetUserCompanyDateTime("LastDownloadSent"));
        }

        [Fact]
        public void Receive_MissingInDir_IsLoggedAndTheRoundEnds()
        {
            string uuid = TestEnv.NewCompany("ReceiveFormat", "finvoice", "InDir", Path.Combine(TestEnv.Root, "no-such-folder"));

            // With no IN directory, the round only logs the problem and ends.
            Receive(uuid);

            TestEnv.AssertLogged(Prefix(uuid) + "Company " + uuid.Substring(0, 8) + " is configured for auto-receive but 'IN directory' does not exist.", 1);
        }

        private static string SendForBackup(string uuid, string xml, params string[] morePages)
        {
            string[] pages = new[] { "%PDF\nimage\n" }.Concat(morePages).ToArray();
            // The XML comes first, then one PDF per page; with one extra page, the names are
            // s1.xml, s1.pdf and s2.pdf.
            var trx = new FinvoiceTrx { filenames = new[] { "s1.xml" }.Concat(pages.Select((page, i) => "s" + (i + 1) + ".pdf")).ToArray(), files = new[] { xml }.Concat(pages).Select(System.Text.Encoding.UTF8.GetBytes).ToArray() };
            InvoiceStatus status = Core.Instance.m_server.invoice_put_finvoice(TestEnv.Keys(uuid), trx);
            Assert.StartsWith("OK", status.status);
            // Stored a minute earlier, as Inbound does, so that the window's end, shifted by the
            // latency of the process's first server_time call, still lies after it.
            string folder = TestEnv.Sent(uuid)[0];
            string meta = Path.Combine(folder, "meta.json");
            // Moves the 14-digit time in meta.json back a minute, e.g. 20240305140709 becomes
            // 20240305140609.
            File.WriteAllText(meta, Regex.Replace(File.ReadAllText(meta), "\"time\": \"(\\d{14})\"", m => "\"time\": \"" +
                DateTime.ParseExact(m.Groups[1].Value, "yyyyMMddHHmmss", CultureInfo.InvariantCulture).AddMinutes(-1).ToString("yyyyMMddHHmmss") + "\""));
            // The folder name is the id under which the backup round writes the invoice.
            return Path.GetFileName(folder);
        }

        [Fact]
        public void RoundsEndingTogether_KeepEachOthersSavedWindows()
        {
            string[] uuids = Enumerable.Range(0, 32).Select(i => TestEnv.NewCompany("ReceiveFormat", "finvoice",
                "InDir", TestEnv.Folder("in"), "BackupDir", TestEnv.Folder("backup"))).ToArray();
            // 32 companies each run a receive and a backup thread at once. Every company must
            // still find both saved windows afterwards, so concurrent saves must not drop each
            // other's values.
            List<Thread> rounds = uuids.SelectMany(uuid => new[] { new Thread(() => Receive(uuid)), new Thread(() => Backup(uuid)) }).ToList();

            rounds.ForEach(t => t.Start());
            rounds.ForEach(t => t.Join());

            foreach (string uuid in uuids)
            {
                var settings = new Settings(uuid);
                Assert.NotNull(settings.GetUserCompanyDateTime("LastRec"));
                Assert.NotNull(settings.GetUserCompanyDateTime("LastDownloadSent"));
            }
        }

        [Fact]
        public void Backup_WritesSentInvoicesUnderTheirId_AndTheNextRoundFindsNone()
        {
            string backupDir = TestEnv.Folder("backup");
            string uuid = TestEnv.NewCompany("ReceiveFormat", "finvoice", "BackupDir", backupDir);
            string id = SendForBackup(uuid, TestEnv.Finvoice("B-1"));

            Backup(uuid);

            Assert.Equal(TestEnv.Finvoice("B-1"), File.ReadAllText(Path.Combine(backupDir, id, "s1.xml")));
            Assert.True(File.Exists(Path.Combine(backupDir, id, "s1.pdf")));
            Assert.NotNull(new Settings(uuid).GetUserCompanyDateTime("LastDownloadSent"));

            Backup(uuid);
            TestEnv.AssertLogged(Prefix(uuid) + "No sent invoices found", 1);
        }

        [Fact]
        public void Backup_ConsistentFileNames_KeepEveryTiffPage_AndRepeatedRoundsLeaveRenamedFilesWhole()
        {
            string backupDir = TestEnv.Folder("backup");
            string uuid = TestEnv.NewCompany("ReceiveFormat", "finvoice", "BackupDir", backupDir, "ConsistentFileNames", "true", "InvoiceImagesAsTiff", "true");
            string id = SendForBackup(uuid, TestEnv.Finvoice("B-3"), "%PDF\npage2\n");
            Directory.CreateDirectory(Path.Combine(backupDir, id));
            File.WriteAllText(Path.Combine(backupDir, id, "B-3.xml"), "an older file");

            // The older B-3.xml forces renames. Over three rewound rounds, the second TIFF page
            // goes to B-3_2.pdf, and the XML lands first in B-3_B-3.xml, then in B-3_B-3_ plus the
            // id, each holding the whole invoice.
            for (int round = 0; round < 3; round++)
            {
                Rewind(uuid, "LastDownloadSent");
                Backup(uuid);
            }

            Assert.Equal("%PDF\nimage\n", File.ReadAllText(Path.Combine(backupDir, id, "B-3.pdf")));
            Assert.Equal("%PDF\npage2\n", File.ReadAllText(Path.Combine(backupDir, id, "B-3_2.pdf")));
            Assert.Equal(TestEnv.Finvoice("B-3"), File.ReadAllText(Path.Combine(backupDir, id, "B-3_B-3.xml")));
            Assert.Equal(TestEnv.Finvoice("B-3"), File.ReadAllText(Path.Combine(backupDir, id, "B-3_B-3_" + id + ".xml")));
        }

        [Fact]
        public void Backup_UseWindowsLineEndings_ConvertsAllButTheImages()
        {
            string backupDir = TestEnv.Folder("backup");
            string uuid = TestEnv.NewCompany("ReceiveFormat", "finvoice", "BackupDir", backupDir);
            string id = SendForBackup(uuid, TestEnv.Finvoice("B-2"));
            // UseWindowsLineEndings is a root setting shared by every company, so it is switched
            // back off in finally.
            TestEnv.SetRootSetting("UseWindowsLineEndings", "true");
            try
            {
                Backup(uuid);
            }
            finally
            {
                TestEnv.SetRootSetting("UseWindowsLineEndings", "false");
            }

            // The XML's line feeds become CR LF, while the PDF keeps its bare line feeds.
            Assert.Equal(TestEnv.Finvoice("B-2").Replace("\n", "\r\n"), File.ReadAllText(Path.Combine(backupDir, id, "s1.xml")));
            Assert.Equal("%PDF\nimage\n", File.ReadAllText(Path.Combine(backupDir, id, "s1.pdf")));
        }
    }

}
