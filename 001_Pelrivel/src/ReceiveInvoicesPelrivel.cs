/*
 * Downloads inbound invoices for one company from the server and writes their attachments to a
 * receive folder. By default each sender and invoice number gets its own folder, unless settings
 * choose otherwise. The constructor fixes the company keys, the time window, the target folder and
 * the requested invoice format, and GetInvoices, run as an event handler, does one full cycle with
 * them. GetInvoices lists the invoices, fetches each one in full and writes its files through
 * WriteUniqueFile. It can then mark the written ones as seen, and after a cycle without errors it
 * stores the window end as setting LastRec. Company settings are loaded again from Settings on
 * every cycle.
 */
using Pelrivel.Queue;
using System;
using Pelrivel.PelrivelChicagoApi;
using System.Net;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Text;
using System.Collections.Generic;

namespace Pelrivel
{
    public class ReceiveInvoicesPelrivel
    {
        /// <summary>
        /// Supplies the server client m_server, server-time conversion, folder creation, the
        /// boolean parsing of setting values and the running-thread counter.
        /// </summary>
        Core pelrivelCore;
        ApiKeys apiKeys;

        /// <summary>
        /// Start of the listing window, converted to server time and sent as a 14-digit
        /// yyyyMMddHHmmss string. The unseen-only mode does not use it.
        /// </summary>
        DateTime timestamp1;
        /// <summary>
        /// End of the listing window; after a cycle without errors it is stored as LastRec.
        /// </summary>
        DateTime timestamp2;
        /// <summary>
        /// Root folder for received files; every path below is joined with backslash separators.
        /// </summary>
        string inDir;
        /// <summary>
        /// Requested invoice format, lowercased at each use, both for the server call and for the
        /// INVOICE_FORMATS_DEFINE_FILE_ATTACHMENTS lookup.
        /// </summary>
        string invoiceFormat;

        /// <summary>
        /// Localized log texts, looked up with their English text as the key; the culture is the
        /// thread UI culture that GetInvoices sets.
        /// </summary>
        ResourceManager strings = new ResourceManager("Pelrivel.Localization.resources", Assembly.GetExecutingAssembly());

        /// <summary>
        /// Only stores the arguments; nothing is listed or read until GetInvoices runs.
        /// </summary>
        public ReceiveInvoicesPelrivel(Core mCore, string invoiceF, ApiKeys apiKeyParams, DateTime timestampIn, DateTime timestampOut, string receive_dir)
        {
            pelrivelCore = mCore;

            apiKeys = apiKeyParams;

            timestamp1 = timestampIn;
            timestamp2 = timestampOut;
            inDir = receive_dir;
            invoiceFormat = invoiceF;
        }

        /// <summary>
        /// Writes attachment.file to filename unless a file of that name and the same byte length
        /// already exists, which is treated as the same file and skipped. A clash with a different
        /// length renames the new file and logs the rename as an error. writeFile is passed by
        /// value, so the caller's flag never changes, and the return value tells whether bytes were
        /// written.
        /// </summary>
        public bool WriteUniqueFile(string filename, FileAttachment attachment, string extension, InboundInvoiceParamsOutC invoice, bool writeFile)
        {
            if (File.Exists(filename))
                if (File.ReadAllBytes(filename).Length != attachment.file.Length) {
                    // First fallback: the invoice number, with slashes removed, goes before the
                    // extension, e.g. bill.pdf for invoice 2/15 becomes bill_215.pdf. The name is
                    // cut at the first occurrence of the extension text.
                    filename = filename.Split(new string[] { extension }, StringSplitOptions.None)[0] + "_" + invoice.invoice_nr.ToString().Replace("/", "").Replace("\\", "") + extension;
                    if (File.Exists(filename)) {
                        // Second fallback splits the already renamed name, so suffixes stack:
                        // bill_215.pdf becomes bill_215_ followed by the invoice id and .pdf.
                        filename = filename.Split(new string[] { extension }, StringSplitOptions.None)[0] + "_" + invoice.id + extension;
                    }
                    Logger logger = new Logger(new Settings(apiKeys.company_uuid));
                    logger.AppendToLog(string.Format(strings.GetString("Error: Invoice attachment with the same name exists, attachment for invoice {0} renamed to {1}"), invoice.invoice_nr.ToString(), filename), EventLogEntryType.Error, invoice.invoice_nr, (short)2);
                } else
                {
                    // Only the byte count is compared here, not the content.
                    writeFile = false;
                }

            if (writeFile)
            {
                // An existing file of the chosen name is replaced: only the id-suffixed name can
                // already exist, from an earlier run over the same invoice.
                File.WriteAllBytes(filename, attachment.file);
            }

            return writeFile;
        }

        public void GetInvoices(object sender, EventArgs e)
        {
            // Event handler for one receive cycle. It sets the log language and raises the
            // running-thread counter, which is lowered at the end, also after an exception.
            Settings settings = new Settings(apiKeys.company_uuid);
            // The UI culture chooses the language of every strings.GetString text logged on this
            // thread.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(settings.conf.Settings["Language"].Value);
            pelrivelCore.IncrementThreadsRunning();

            // Whichever list call runs below replaces this array, so its size of ten has no
            // effect.
            InboundInvoiceParamsOutC[] receivedInvoices = new InboundInvoiceParamsOutC[10];

            Logger logger = new Logger(settings);
            
            try
            {
                // Both flags start false. A missing or unreadable setting leaves them false
                // because its exception is swallowed.
                bool DownloadAccepted = false;
                bool DownloadMarkedSeen = false;
                try
                {
                    DownloadAccepted = pelrivelCore.StrToBool(settings.GetUserCompanySetting("DownloadAcceptedOnly").Value);
                }
                catch (Exception) { }
                try
                {
                    DownloadMarkedSeen = pelrivelCore.StrToBool(settings.GetUserCompanySetting("DownloadUnSeenOnly").Value);
                }
                catch (Exception) { }

                // Unseen-only takes precedence over accepted-only and ignores the time window,
                // passing null instead of dates.
                if (DownloadMarkedSeen)
                    receivedInvoices = pelrivelCore.m_server.invoice_list_inbound_without_marking_seen(apiKeys, null);
                else if (DownloadAccepted)
                    receivedInvoices = pelrivelCore.m_server.invoice_list_inbound_accepted_between_dates(apiKeys, pelrivelCore.ToServerTime(timestamp1).ToString("yyyyMMddHHmmss"), pelrivelCore.ToServerTime(timestamp2).ToString("yyyyMMddHHmmss"));
                else
                    receivedInvoices = pelrivelCore.m_server.invoice_list_inbound_between_dates(apiKeys, pelrivelCore.ToServerTime(timestamp1).ToString("yyyyMMddHHmmss"), pelrivelCore.ToServerTime(timestamp2).ToString("yyyyMMddHHmmss"));

                int errors = 0;
                List<string> markdedSeenIds = new List<string>();
                // The first entry's status decides the outcome of the whole call. An empty list or
                // "ERROR: NO INVOICES" means an empty result, and any other non-OK first status is
                // logged as a failure.
                if (receivedInvoices.Length != 0 && receivedInvoices[0].status == "OK")
                {
                    logger.AppendToLog(receivedInvoices.Length + strings.GetString(" new invoices to download..."));
                    for (int i = 0; i < receivedInvoices.Length; i++)
                    {
                        if (receivedInvoices[i].status != "OK")
                        {
                            errors += 1;
                            logger.AppendToLog(receivedInvoices[i].status);
                        }
                        else
                        {
                            logger.AppendToLog(string.Format(strings.GetString("Retrieving invoice {0} from sender {1}..."), receivedInvoices[i].invoice_nr, receivedInvoices[i].company_name));
                            // The new instance is replaced by the server reply, which is requested
                            // with attachments (true) in the lowercased format.
                            InboundInvoiceParamsOutC invoice = new InboundInvoiceParamsOutC();
                            invoice = pelrivelCore.m_server.inbound_invoice_show(apiKeys, receivedInvoices[i].id, true, invoiceFormat.ToLower());

                            if (invoice.status.Equals("OK"))
                            {
                                // Stays true unless the attachments could not be written. Only
                                // then is the invoice left out of mark_as_seen, so it is offered
                                // again on the next unseen-only run, and counted as an error.
                                bool IsFileSaved = true;
                                try
                                {
                                    if (invoice.attachments.Length != 0)
                                    {
                                        // A null sender id becomes empty text, so the folder name
                                        // then starts with the underscore.
                                        if (string.IsNullOrEmpty(invoice.company_bid))
                                            invoice.company_bid = "";
                                        // Example: inDir C:\in, sender id 1234567-8 and invoice
                                        // 2/15 give C:\in\12345678_215\. Dashes and both kinds of
                                        // slash are removed, so the invoice number cannot open
                                        // extra path levels.
                                        string dirName = string.Format("{0}\\{1}_{2}\\", inDir, invoice.company_bid.ToString().Replace("-", ""), invoice.invoice_nr.ToString().Replace("/", "").Replace("\\", ""));
                                        string receiveDir = dirName;

                                        try
                                        {
                                            // With UseInvoiceIdForReceive on, files go straight
                                            // into inDir: dirName is the folder to create and
                                            // receiveDir the prefix for file paths. Formats not in
                                            // INVOICE_FORMATS_DEFINE_FILE_ATTACHMENTS also get the
                                            // invoice id and an underscore as a file name prefix.
                                            // A missing or unreadable setting is swallowed and the
                                            // per-invoice folder stays.
                                            if (pelrivelCore.StrToBool(settings.GetUserCompanySetting("UseInvoiceIdForReceive").Value))
                                            {
                                                dirName = inDir;
                                                receiveDir = inDir + "\\";

                                                if (Array.IndexOf(Constants.INVOICE_FORMATS_DEFINE_FILE_ATTACHMENTS, invoiceFormat.ToLower()) == -1)
                                                {
                                                    receiveDir = receiveDir + invoice.id + "_";
                                                }
                                            }
                                        }
                                        catch { }

                                        // If the folder cannot be created, nothing is written and
                                        // the invoice counts as not saved.
                                        if (pelrivelCore.CreateDir(dirName))
                                        {
                                            try
                                            {
                                                // The setting reads in this loop have no local
                                                // catch, so a missing ConsistentFileNames or
                                                // InvoiceImagesAsTiff setting throws into the catch
                                                // below and marks the invoice as not saved.
                                                for (int j = 0; j < invoice.attachments.Length; j++)
                                                {
                                                    FileAttachment receivedAttachment = invoice.attachments[j];

                                                    // Illegal file name characters are stripped from the
                                                    // server's file name before it is joined to the
                                                    // prefix.
                                                    string outfile = receiveDir + Core.RemoveIllegalFileNameChars(receivedAttachment.filename);
                                                    string extension = Path.GetExtension(outfile);
                                                    bool writeFile = true;

                                                    // Image attachments are either written as sent or,
                                                    // with InvoiceImagesAsTiff on, replaced by a TIFF
                                                    // rendering fetched separately by the listed invoice
                                                    // id. In that case the original image bytes are not
                                                    // written.
                                                    if (receivedAttachment.attachment_type == "INVOICE_IMAGE")
                                                    {
                                                        if (pelrivelCore.StrToBool(settings.GetUserCompanySetting("InvoiceImagesAsTiff").Value))
                                                        {
                                                            FileAttachment[] images = pelrivelCore.m_server.get_invoice_image_as_format(apiKeys, receivedInvoices[i].id, "TIFF");
                                                            foreach (FileAttachment image in images)
                                                            {
                                                                outfile = receiveDir + Core.RemoveIllegalFileNameChars(image.filename);
                                                                extension = Path.GetExtension(outfile);

                                                                if (pelrivelCore.StrToBool(settings.GetUserCompanySetting("ConsistentFileNames").Value))
                                                                {
                                                                    // Pages after the first get their number, e.g. "123_2.tif".
                                                                    int page = Array.IndexOf(images, image) + 1;
                                                                    outfile = receiveDir + invoice.invoice_nr.ToString().Replace("/", "").Replace("\\", "") + (page > 1 ? "_" + page : "") + extension;
                                                                }

                                                                // The return value is ignored here and in the calls
                                                                // below, so a skipped duplicate is not counted as an
                                                                // error.
                                                                WriteUniqueFile(outfile, image, extension, invoice, writeFile);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (pelrivelCore.StrToBool(settings.GetUserCompanySetting("ConsistentFileNames").Value))
                                                            {
                                                                outfile = receiveDir + invoice.invoice_nr.ToString().Replace("/", "").Replace("\\", "") + extension;
                                                            }
                                                            WriteUniqueFile(outfile, receivedAttachment, extension, invoice, writeFile);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // attachment_type is lowercased before it is looked
                                                        // up in SUPPORTED_INVOICE_FORMATS.
                                                        if (pelrivelCore.StrToBool(settings.GetUserCompanySetting("ConsistentFileNames").Value) && (Array.IndexOf(Constants.SUPPORTED_INVOICE_FORMATS, receivedAttachment.attachment_type.ToLower()) != -1))
                                                        {
                                                            // Only rename to invoice number when supported invoice format.
                                                            // Intermediate format files need to hold the structure. Otherwise XML invoices
                                                            // fail to match their detail files.
                                                            outfile = receiveDir + invoice.invoice_nr.ToString().Replace("/", "").Replace("\\", "") + extension;
                                                        }
                                                        WriteUniqueFile(outfile, receivedAttachment, extension, invoice, writeFile);
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                // Files written before the failure stay on disk, and
                                                // the log gets the stack trace rather than the
                                                // message.
                                                IsFileSaved = false;
                                                logger.AppendToLog(string.Format(strings.GetString("Error retrieving files in {0}: {1}"), invoice.invoice_nr, ex.StackTrace), EventLogEntryType.Error, invoice.invoice_nr, (short)2);
                                            }
                                        }
                                        else
                                            IsFileSaved = false;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    IsFileSaved = false;
                                    logger.AppendToLog(string.Format(strings.GetString("Error retrieving files in {0}: {1}"), invoice.invoice_nr, ex.StackTrace), EventLogEntryType.Error, invoice.invoice_nr, (short)2);
                                }

                                // An invoice without attachments writes nothing, keeps IsFileSaved
                                // true and is marked seen.
                                if (IsFileSaved)
                                    markdedSeenIds.Add(receivedInvoices[i].id);
                                else
                                    errors += 1;
                                // This line is logged even when saving failed.
                                logger.AppendToLog(string.Format(strings.GetString("Invoice {0} received"), invoice.invoice_nr.ToString()), EventLogEntryType.Information, invoice.invoice_nr, (short)2);
                            }
                            else
                            {
                                errors += 1;
                                logger.AppendToLog(string.Format(strings.GetString("Invoice {0} failed to retrieve: {1}"), receivedInvoices[i].invoice_nr.ToString(), invoice.status), EventLogEntryType.Error, receivedInvoices[i].invoice_nr, (short)2);
                            }
                        }
                    }

                    if (errors != 0)
                    {
                        // Each invoice adds at most one error. Example: five listed and one failed
                        // log "4 invoice(s) downloaded, error(s) on 1".
                        logger.AppendToLog(string.Format(strings.GetString("{0} invoice(s) downloaded, error(s) on {1}"), receivedInvoices.Length - errors, errors));
                    }
                    else
                    {
                        logger.AppendToLog(strings.GetString("All invoices downloaded"));
                    }
                }
                else if (receivedInvoices.Length == 0 || receivedInvoices[0].status.Equals("ERROR: NO INVOICES"))
                {
                    // errors stays zero here, so an empty window still moves LastRec forward.
                    logger.AppendToLog(strings.GetString("No new invoices found"));
                }
                else
                {
                    // Because this counts as an error, LastRec is not advanced and the same window
                    // is listed again.
                    errors += 1;
                    logger.AppendToLog(string.Format("{0}{1}", strings.GetString("Exception: "), receivedInvoices[0].status), EventLogEntryType.Error);
                }

                // Mark downloaded documents as seen (when download-unseen-only enabled)
                if (DownloadMarkedSeen && markdedSeenIds.Count > 0)
                {
                    // Every id whose files were written is sent in one call, and the reply text is
                    // logged unchanged. An exception that leaves the loop early, such as a failing
                    // inbound_invoice_show call, skips both this step and the LastRec save.
                    string resMarkAsSeen = pelrivelCore.m_server.mark_as_seen(apiKeys, markdedSeenIds.ToArray());
                    logger.AppendToLog(resMarkAsSeen);
                }

                // Save download settings
                if (errors == 0)
                    lock (Settings.SaveLock)
                    {
                        // This is the same lock that the sent-invoice download takes, so the two
                        // reload-and-save steps do not interleave.
                        settings = new Settings(apiKeys.company_uuid);
                        // Settings are reloaded before saving, and the next dated window starts at
                        // timestamp2. This is skipped after an error or exception, so the next round
                        // lists the same window again.
                        settings.GetUserCompanySetting("LastRec").Value = timestamp2.ToString(CultureInfo.InvariantCulture);
                        settings.SaveSettings();
                    }
            }
            catch (Exception ex)
            {
                // Only the message is logged, and neither marking nor saving takes place.
                logger.AppendToLog(strings.GetString("Exception: ") + ex.Message, EventLogEntryType.Error);
            }
            pelrivelCore.DecrementThreadsRunning();
        }
    }
}
