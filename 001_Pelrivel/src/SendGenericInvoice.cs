/*
 * Uploads one invoice file to the server as a queued job and logs whether an invoice was created.
 * Execute runs CreateInvoiceFunction, which logs the start, sends the file with invoice_put_file
 * and decides success from the per-file statuses in the reply. Exceptions are logged, not
 * rethrown.
 */
using System;
using Pelrivel.PelrivelChicagoApi;
using Pelrivel.Queue;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;

namespace Pelrivel
{
    public class SendGenericInvoice : AbstractJob
    {
        private readonly Core _pelrivelCore;
        private readonly ApiKeys _apiKeys;
        private readonly FileAttachment _teappsInvoice;

        private readonly ResourceManager _strings = new ResourceManager("Pelrivel.Localization.resources", Assembly.GetExecutingAssembly());

        public SendGenericInvoice(Core mCore, ApiKeys apiKeyParams, FileAttachment teappsInvoiceOut)
        {
            _pelrivelCore = mCore;

            _teappsInvoice = teappsInvoiceOut;

            _apiKeys = apiKeyParams;
        }

        public override void Execute()
        {
            CreateInvoiceFunction();
        }

        public void CreateInvoiceFunction()
        {
            var settings = new Settings(_apiKeys.company_uuid);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(settings.conf.Settings["Language"].Value);
            var logger = new Logger(settings);

            // Logged before the upload, so a start line appears even when the call then throws.
            logger.AppendToLog(string.Format(_strings.GetString("Sent the file {0}..."), _teappsInvoice.filename), EventLogEntryType.Information, "0", (short)1);

            try
            {
                // The reply holds one status per stored file.
                var _fstat = _pelrivelCore.m_server.invoice_put_file(_apiKeys, _teappsInvoice);
                bool IsSent = false;
                string result = "";

                // Differentiate between file storage and transaction response.
                // eg. When sending image/pdf pair the only actual transaction is the XML file.
                for (var i = 0; i < _fstat.Length; i++)
                {
                    // Only entries whose file name contains .xml, matched case-sensitively, decide
                    // the outcome. One OK XML entry is enough for success even if another XML
                    // entry failed.
                    if (_fstat[i].filename.Contains(".xml"))
                    {
                        if (_fstat[i].status.Contains("OK"))
                        {
                            IsSent = true;
                        }
                        else
                        {
                            // Keeps the status of the last failing XML entry. Example: image.pdf
                            // OK and invoice.xml with an error status log a failure with that
                            // status. With no XML entry at all, the failure is logged with an
                            // empty reason.
                            result = _fstat[i].status;
                        }
                    }
                }                

                if (IsSent)
                {
                    logger.AppendToLog(string.Format(_strings.GetString("File {0} successfully sent, invoice(s) created"), _teappsInvoice.filename), EventLogEntryType.Information, "0", (short)1);
                }
                else
                {
                    logger.AppendToLog(string.Format(_strings.GetString("File {0} failed to send: {1}"), _teappsInvoice.filename, result), EventLogEntryType.Error, "0", (short)1);
                }
            }
            catch (Exception e)
            {
                // A timeout is recognised only by this exact message text and replaced by the
                // localized timeout text.
                if (e.Message.Equals("The operation has timed out"))
                {
                    logger.AppendToLog(string.Format(_strings.GetString("Error sending file {0}: {1}"), _teappsInvoice.filename, _strings.GetString("File send timeout")), EventLogEntryType.Error, "0", (short)1);
                } else
                {
                    logger.AppendToLog(string.Format(_strings.GetString("Error sending file {0}: {1}"), _teappsInvoice.filename, e.Message), EventLogEntryType.Error, "0", (short)1);
                }
            }
        }
    }
}
