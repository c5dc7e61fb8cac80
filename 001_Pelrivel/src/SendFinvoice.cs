/*
 * Sends one Finvoice transaction to the server as a queued job and logs the outcome; Execute, the
 * job entry point, runs CreateInvoiceFunction. Failures are logged, never rethrown, and every log
 * line names only the first of the transaction's file names.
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
    public class SendFinvoice : AbstractJob
    {
        private readonly Core _pelrivelCore;
        private readonly ApiKeys _apiKeys;
        private readonly FinvoiceTrx _finvoice;

        private readonly ResourceManager _strings = new ResourceManager("Pelrivel.Localization.resources", Assembly.GetExecutingAssembly());

        public SendFinvoice(Core mCore, ApiKeys apiKeyParams, FinvoiceTrx finvoiceOut)
        {
            _pelrivelCore = mCore;

            _finvoice = finvoiceOut;

            _apiKeys = apiKeyParams;
        }

        public override void Execute()
        {
            CreateInvoiceFunction();
        }

        public void CreateInvoiceFunction()
        {
            var settings = new Settings(_apiKeys.company_uuid);
            // Sets the language of the log texts for this thread from the global Language setting.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(settings.conf.Settings["Language"].Value);
            var logger = new Logger(settings);

            try
            {
                InvoiceStatus invs = new InvoiceStatus();
                // The transaction is sent as given.
                invs = _pelrivelCore.m_server.invoice_put_finvoice(_apiKeys, _finvoice);
               
                // Any status containing OK counts as success, not only an exact match.
                if (invs.status.Contains("OK"))
                {
                    logger.AppendToLog(string.Format(_strings.GetString("File {0} successfully sent, invoice(s) created"), _finvoice.filenames[0]), EventLogEntryType.Information, "0", (short)1);
                }
                else
                {
                    logger.AppendToLog(string.Format(_strings.GetString("File {0} failed to send: {1}"), _finvoice.filenames[0], invs.status), EventLogEntryType.Error, "0", (short)1);
                }
            }
            catch (Exception e)
            {
                // A timeout is recognised only by this exact message text and logged with the
                // localized timeout text; any other exception logs its own message.
                if (e.Message.Equals("The operation has timed out"))
                {
                    logger.AppendToLog(string.Format(_strings.GetString("Error sending file {0}: {1}"), _finvoice.filenames[0], _strings.GetString("File send timeout")), EventLogEntryType.Error, "0", (short)1);
                } else
                {
                    logger.AppendToLog(string.Format(_strings.GetString("Error sending file {0}: {1}"), _finvoice.filenames[0], e.Message), EventLogEntryType.Error, "0", (short)1);
                }
            }
        }
    }
}
