/*
 * Holds the service's names, invoice format lists, install and data paths and update links as
 * static fields, all set when the class is first used.
 */
using System;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Diagnostics;

namespace Pelrivel
{
    public static class Constants
    {
        public static string VERBOSE_NAME = "Pelrivel Connector";
        public static string EVENTLOG_SOURCE = "PelrivelConnectorService";
        public static string EVENTLOG_LOG = "Pelrivel";
        public static string SERVICE_NAME = "PelrivelService";

        public static string API_VERSION = "v1.0";
        public static string CLIENT_NAME = "pelrivel_connector";
        public static string SUPPORT_EMAIL = "support@pelrivel.example";

        public static string[] INVOICE_FORMATS_DEFINE_FILE_ATTACHMENTS = new[]
        {
            "teapps", "teapps30", "oio", "liinos", "finvoicevdc", "finvoicevdctiff", "siubl", "siubl12", "siubl20", "peppolbis20", "peppolbis30", "vismaubl", "vismaubl30"
            // Only add format which only supports one file per invoice here!                
        };

        /// <summary>
        /// These format names are shared by both combined lists below.
        /// </summary>
        public static string[] NON_FINVOICE_FORMATS = new[]
        {
            "teapps", "teapps30", "oio", "ubl", "liinos", "vismaxml", "vismaxml60", "woodx", "ehf", "e2b", "svefaktura", "sedi", "siubl", "siubl12", "siubl20", "peppolbis20", "peppolbis30", "vismaubl", "vismaubl30",
        };

        public static string[] FINVOICE_RECEIVE_FORMATS = new[]
        {
            "finvoice", "finvoice2", "finvoice30", "finvoicesoap", "finvoicevdc", "finvoicevdctiff"
        };

        /// <summary>
        /// Static fields initialize in textual order, so the combined lists must stay below the
        /// arrays they join; if they were moved above, Concat would get null and the class would
        /// fail to load. Receive formats come first, and the two sources share no entry, so the
        /// result has no duplicates.
        /// </summary>
        public static string[] SUPPORTED_INVOICE_FORMATS = FINVOICE_RECEIVE_FORMATS.Concat(NON_FINVOICE_FORMATS).ToArray();

        public static string[] FINVOICE_SEND_FORMATS = new[]
        {
            "finvoice", "finvoicemultiple"
        };

        /// <summary>
        /// Same pattern for sending, with the two send formats first.
        /// </summary>
        public static string[] SUPPORTED_SEND_FORMATS = FINVOICE_SEND_FORMATS.Concat(NON_FINVOICE_FORMATS).ToArray();

        /// <summary>
        /// APP_PATH must stay above VERSION, which reads the executable through it.
        /// </summary>
        public static string APP_PATH = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        /// <summary>
        /// Reads the version from PelrivelClient.exe next to this assembly; if that file is missing,
        /// loading this class fails.
        /// </summary>
        public static string VERSION = FileVersionInfo.GetVersionInfo(Path.Combine(APP_PATH, "PelrivelClient.exe")).FileVersion;
        /// <summary>
        /// This is a folder named after VERBOSE_NAME under the machine-wide common application data
        /// folder. The logger writes its monthly files here, and the migration looks for the stats
        /// file here.
        /// </summary>
        public static string APP_DATA_DIR = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), VERBOSE_NAME);

        public static string CONNECTOR_VERSION_URL = "https://documentation.pelrivel.example/latest_connector_version";
        public static string CONNECTOR_DOWNLOAD_PAGE = "https://documentation.pelrivel.example/connector";
    }
}
