/*
 * Downloads the company's own sent invoices listed in a time window and writes their attachments
 * into a backup folder, by default one subfolder per invoice id. GetInvoices, run as an event
 * handler per cycle, lists the window and fetches each invoice in full. It can rewrite text
 * attachments with Windows line endings, then writes every file through WriteUniqueFile with the
 * bytes actually to be stored. After a cycle without errors it stores the window end as
 * LastDownloadSent. Nothing is marked seen, and the list's first status is not checked.
 */
using Pelrivel.Queue;
using System;
using Pelrivel.PelrivelChicagoApi;
using System.Net;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using System.Threading;
using System.Resources;
using System.Reflection;
using System.Text;

namespace Pelrivel
{
    public class ReceiveSentInvoicesPelrivel
    {
        Core pelrivelCore;
        ApiKeys apiKeys;

        /// <summary>
        /// Window start, sent as a server-time yyyyMMddHHmmss string.
        /// </summary>
        DateTime timestamp1;
        /// <summary>
        /// Window end; saved as LastDownloadSent after a cycle without errors.
        /// </summary>
        DateTime timestamp2;
        /// <summary>
        /// Root folder for the copies; paths below use backslash separators.
        /// </summary>
        string backupDir;
        /// <summary>
        /// Requested format, lowercased for the server call and for the
        /// INVOICE_FORMATS_DEFINE_FILE_ATTACHMENTS lookup.
        /// </summary>
        string invoiceFormat;

        ResourceManager strings = new ResourceManager("Pelrivel.Localization.resources", Assembly.GetExecutingAssembly());

        /// <summary>
        /// Only stores the arguments; no server call happens until GetInvoices.
        /// </summary>
        public ReceiveSentInvoicesPelrivel(Core mCore, string invoiceF, ApiKeys apiKeyParams, DateTime timestampIn, DateTime timestampOut, string backup_dir)
        {
            pelrivelCore = mCore;

            apiKeys = apiKeyParams;

            timestamp1 = timestampIn;
            timestamp2 = timestampOut;
            backupDir = backup_dir;
            invoiceFormat = invoiceF;
        }

        /// <summary>
        /// Follows the same rule as the inbound download, but both the length check and the write
        /// use newFileBytes. After a line-ending change these can differ from the attachment's own
        /// bytes. Example: an existing 3-byte file against 4 new bytes counts as a clash and
        /// triggers the rename, while equal lengths skip the write. The logger is built from
        /// freshly loaded settings on every call.
        /// </summary>
        public bool WriteUniqueFile(string filename, FileAttachment attachment, string extension, InvoiceParamsOutC invoice, bool writeFile, byte[] newFileBytes)
        {
            Logger logger = new Logger(new Settings(apiKeys.company_uuid));

            if (File.Exists(filename))
                if (File.ReadAllBytes(filename).Length != newFileBytes.Length) {
                    // Adds the invoice number, slashes removed, before the extension; the name is
                    // cut at the first occurrence of the extension text.
                    filename = filename.Split(new string[] { extension }, StringSplitOptions.None)[0] + "_" + invoice.invoice_nr.ToString().Replace("/", "").Replace("\\", "") + extension;
                    if (File.Exists(filename)) {
                        // Works on the already suffixed name, so the invoice id follows the
                        // invoice number.
                        filename = filename.Split(new string[] { extension }, StringSplitOptions.None)[0] + "_" + invoice.id + extension;
                    }
                    logger.AppendToLog(string.Format(strings.GetString("Error: Invoice attachment with the same name exists, attachment for invoice {0} renamed to {1}"), invoice.invoice_nr.ToString(), filename), EventLogEntryType.Error, invoice.invoice_nr, (short)2);
                } else
                {
                    writeFile = false;
                }

            if (writeFile)
            {
                // An existing file of the chosen name is replaced: only the id-suffixed name can
                // already exist, from an earlier run over the same invoice.
                File.WriteAllBytes(filename, newFileBytes);
            }

            return writeFile;
        }

        /// <summary>
        /// Event handler run per download cycle. The running-thread counter is raised at the start
        /// and lowered at the end, also after an exception.
        /// </summary>
        public void GetInvoices(object sender, EventArgs e)
        {
            Settings settings = new Settings(apiKeys.company_uuid);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(settings.conf.Settings["Language"].Value);
            pelrivelCore.IncrementThreadsRunning();

            // The list call below replaces this array.
            InvoiceParamsOutC[] sentInvoices = new InvoiceParamsOutC[10];
            
            Logger logger = new Logger(settings);
            
            try
            {
                sentInvoices = pelrivelCore.m_server.invoice_list_between_dates(apiKeys, pelrivelCore.ToServerTime(timestamp1).ToString("yyyyMMddHHmmss"), pelrivelCore.ToServerTime(timestamp2).ToString("yyyyMMddHHmmss"), 2);

                int errors = 0;
                // The first entry's status is not checked. A list holding one error entry still
                // enters the loop and counts one error.
                if (sentInvoices.Length != 0)
                {
                    logger.AppendToLog(sentInvoices.Length + strings.GetString(" sent invoices to download..."));

                    for (int i = 0; i < sentInvoices.Length; i++)
                    {
                        if (sentInvoices[i].status != "OK")
                        {
                            errors += 1;
                            logger.AppendToLog(sentInvoices[i].status);
                        }
                        else
                        {
                            logger.AppendToLog(string.Format(strings.GetString("Retrieving invoice {0} sent to {1}..."), sentInvoices[i].invoice_nr, sentInvoices[i].customer_name));
                            InvoiceParamsOutC invoice = new InvoiceParamsOutC();
                            // Fetches the full invoice with attachments in the lowercased format.
                            invoice = pelrivelCore.m_server.invoice_show(apiKeys, sentInvoices[i].id, true, invoiceFormat.ToLower());

                            if (invoice.status.Equals("OK"))
                            {
                                try
                                {
                                    if (invoice.attachments.Length != 0)
                                    {
                                        // Example: backupDir C:\backup and invoice id 42 give
                                        // C:\backup\42\.
                                        string dirName = string.Format("{0}\\{1}\\", backupDir, invoice.id);
                                        string receiveDir = dirName;

                                        try
                                        {
                                            // The UseInvoiceIdForReceive setting also controls
                                            // this layout. Files go straight into backupDir,
                                            // prefixed with the invoice id and an underscore
                                            // unless the format is in
                                            // INVOICE_FORMATS_DEFINE_FILE_ATTACHMENTS. A missing
                                            // or unreadable setting is swallowed and the
                                            // per-invoice folder stays.
                                            if (pelrivelCore.StrToBool(settings.GetUserCompanySetting("UseInvoiceIdForReceive").Value))
                                            {
                                                dirName = backupDir;
                                                receiveDir = backupDir + "\\";
                                                
                                                if (Array.IndexOf(Constants.INVOICE_FORMATS_DEFINE_FILE_ATTACHMENTS, invoiceFormat.ToLower()) == -1)
                                                {
                                                    receiveDir = receiveDir + invoice.id + "_";
                                                }
                                            }
                                        }
                                        catch { }

                                        // A folder that cannot be created counts one error without
                                        // a log line.
                                        if (pelrivelCore.CreateDir(dirName))
                                        {
                                            try
                                            {
                                                for (int j = 0; j < invoice.attachments.Length; j++)
                                                {
                                                    FileAttachment sentAttachment = invoice.attachments[j];

                                                    string outFile = receiveDir + Core.RemoveIllegalFileNameChars(sentAttachment.filename);
                                                    string extension = Path.GetExtension(outFile);

                                                    // bytes starts as the attachment's own content and
                                                    // is replaced only when line endings are converted.
                                                    byte[] bytes = sentAttachment.file;
                                                    bool writeFile = true;
                                                    // Records which encoding decoded content, so the
                                                    // converted text is encoded back with the same one.
                                                    string fileEncoding = "utf8";
                                                    string content = string.Empty;

                                                    // Image attachments skip decoding and line-ending
                                                    // changes. With InvoiceImagesAsTiff on, a separately
                                                    // fetched TIFF rendering is written instead of the
                                                    // original.
                                                    if (sentAttachment.attachment_type == "INVOICE_IMAGE")
                                                    {
                                                        if (pelrivelCore.StrToBool(settings.GetUserCompanySetting("InvoiceImagesAsTiff").Value))
                                                        {
                                                            FileAttachment[] images = pelrivelCore.m_server.get_invoice_image_as_format(apiKeys, sentInvoices[i].id, "TIFF");
                                                            foreach (FileAttachment image in images)
                                                            {
                                                                outFile = receiveDir + Core.RemoveIllegalFileNameChars(image.filename);
                                                                extension = Path.GetExtension(outFile);

                                                                if (pelrivelCore.StrToBool(settings.GetUserCompanySetting("ConsistentFileNames").Value))
                                                                {
                                                                    // Pages after the first get their number, e.g. "123_2.tif".
                                                                    int page = Array.IndexOf(images, image) + 1;
                                                                    outFile = receiveDir + invoice.invoice_nr.ToString().Replace("/", "").Replace("\\", "") + (page > 1 ? "_" + page : "") + extension;
                                                                }

                                                                WriteUniqueFile(outFile, image, extension, invoice, writeFile, image.file);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (pelrivelCore.StrToBool(settings.GetUserCompanySetting("ConsistentFileNames").Value))
                                                            {
                                                                outFile = receiveDir + invoice.invoice_nr.ToString().Replace("/", "").Replace("\\", "") + extension;
                                                            }
                                                            WriteUniqueFile(outFile, sentAttachment, extension, invoice, writeFile, sentAttachment.file);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Files whose name contains _ExtendedLIA.dat are
                                                        // decoded as ASCII, and all others as UTF-8.
                                                        if (outFile.Contains("_ExtendedLIA.dat"))
                                                        {
                                                            fileEncoding = "ascii";
                                                            content = new ASCIIEncoding().GetString(bytes);
                                                        }
                                                        else
                                                        {
                                                            content = new UTF8Encoding().GetString(bytes);
                                                        }

                                                        // UseWindowsLineEndings comes from the global conf
                                                        // settings, not the company settings. Each \n
                                                        // becomes \r\n, e.g. the 3 bytes a\nb become 4 bytes
                                                        // a\r\nb. With ASCII, bytes above 127 come back as
                                                        // '?' after this round trip.
                                                        if (pelrivelCore.StrToBool(settings.conf.Settings["UseWindowsLineEndings"].Value))
                                                        {
                                                            // Change to windows (\r\n) line endings
                                                            if (fileEncoding == "ascii")
                                                                bytes = new ASCIIEncoding().GetBytes(content.Replace("\n", "\r\n"));
                                                            else
                                                                bytes = new UTF8Encoding().GetBytes(content.Replace("\n", "\r\n"));
                                                        }

                                                        // Only rename to invoice number when supported invoice format.
                                                        // Intermediate format files need to hold the structure. Otherwise XML invoices
                                                        // fail to match their detail files.
                                                        if (pelrivelCore.StrToBool(settings.GetUserCompanySetting("ConsistentFileNames").Value) && (Array.IndexOf(Constants.SUPPORTED_INVOICE_FORMATS, sentAttachment.attachment_type.ToLower()) != -1))
                                                        {
                                                            outFile = receiveDir + invoice.invoice_nr.ToString().Replace("/", "").Replace("\\", "") + extension;
                                                        }

                                                        // The return value is ignored here as in the calls
                                                        // above, so a skipped duplicate is not an error.
                                                        WriteUniqueFile(outFile, sentAttachment, extension, invoice, writeFile, bytes);
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                // Files written before the failure stay on disk, and
                                                // the stack trace is logged.
                                                errors += 1;
                                                logger.AppendToLog(string.Format(strings.GetString("Error retrieving files in {0}: {1}"), invoice.invoice_nr, ex.StackTrace), EventLogEntryType.Error, invoice.invoice_nr, (short)2);
                                            }
                                        }
                                        else
                                            errors += 1;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    errors += 1;
                                    logger.AppendToLog(string.Format(strings.GetString("Error retrieving files in {0}: {1}"), invoice.invoice_nr, ex.StackTrace), EventLogEntryType.Error, invoice.invoice_nr, (short)2);
                                }
                                // Logged even when writing failed.
                                logger.AppendToLog(string.Format(strings.GetString("Invoice {0} received"), invoice.invoice_nr.ToString()), EventLogEntryType.Information, invoice.invoice_nr, (short)2);
                            }
                            else
                            {
                                errors += 1;
                                logger.AppendToLog(string.Format(strings.GetString("Invoice {0} failed to retrieve: {1}"), sentInvoices[i].invoice_nr.ToString(), invoice.status), EventLogEntryType.Error, sentInvoices[i].invoice_nr, (short)2);
                            }
                        }
                    }

                    // List entries with a bad status and invoices that could not be fetched or
                    // written count here.
                    if (errors != 0)
                    {
                        // Each invoice adds at most one error. Example: five listed and two failed
                        // log "3 invoice(s) downloaded, error(s) on 2".
                        logger.AppendToLog(string.Format(strings.GetString("{0} invoice(s) downloaded, error(s) on {1}"), sentInvoices.Length - errors, errors));
                    }
                    else
                    {
                        logger.AppendToLog(strings.GetString("All invoices downloaded"));
                    }
                }
                else
                {
                    // errors stays zero, so LastDownloadSent still advances over an empty window.
                    logger.AppendToLog(strings.GetString("No sent invoices found"));
                }
                
                // Settings are loaded again before saving, so the stored value comes from current
                // settings rather than the copy read at the start. The next run's window starts at
                // timestamp2. This is skipped after an error or exception, so the next run lists
                // the same window again.
                if (errors == 0)
                    lock (Settings.SaveLock)
                    {
                        settings = new Settings(apiKeys.company_uuid);
                        settings.GetUserCompanySetting("LastDownloadSent").Value = timestamp2.ToString(CultureInfo.InvariantCulture);
                        settings.SaveSettings();
                    }
            }
            catch (Exception ex)
            {
                // Only the message is logged, and no setting is saved.
                logger.AppendToLog(strings.GetString("Exception: ") + ex.Message, EventLogEntryType.Error);
            }

            pelrivelCore.DecrementThreadsRunning();
        }
    }
}
