using System;
using System.Linq;
using System.IO;

namespace Pelrivel
{
    using VAkos;

    public class NoCompanySelectedException : Exception
    {
        public NoCompanySelectedException()
        { }
    }

    public class Settings
    {
        public string CurrentCompany;
        public Xmlconfig conf;  // The configuration file

        // Held while a thread reloads config.xml, changes a value and saves it, so that another
        // thread's save can't write back the file as it was before that change.
        public static readonly object SaveLock = new object();
        
        /// <summary>
        /// Tries invariant-culture parsing first, then "d.M.yyyy H.mm.ss" (for example "5.3.2024
        /// 14.07.09"); returns null if neither parses.
        /// </summary>
        public DateTime? GetUserCompanyDateTime(string key)
        {
            DateTime result;
            string s = GetUserCompanySetting(key).Value;

            if (!(DateTime.TryParse(s, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault, out result) ||
                DateTime.TryParseExact(s, "d.M.yyyy H.mm.ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault, out result)))
                return null;

            return result;
        }

        /// <summary>
        /// Find an xml configuration file in the AppData folder, copying it there from the application folder if it exists there.
        /// </summary>
        public string GetConfigFilePath(string fileName)
        {
            string dataPath = Path.Combine(Constants.APP_DATA_DIR, fileName);
            if (File.Exists(dataPath))
                return dataPath;

            if (!Directory.Exists(Constants.APP_DATA_DIR))
                Directory.CreateDirectory(Constants.APP_DATA_DIR);

            string basePath = Path.Combine(Constants.APP_PATH, fileName);
            if (File.Exists(basePath))
            {
                File.Copy(basePath, dataPath);
                return dataPath;
            }

            return dataPath;
        }

        public Core pelrivelCore = Core.Instance;

        public Settings(string coId)
        {
            CurrentCompany = coId;
            conf = new Xmlconfig(GetConfigFilePath("config.xml"), true);
        }

        public Settings()
        {
            conf = new Xmlconfig(GetConfigFilePath("config.xml"), true);
        }

        public void SaveSettings()
        {
            conf.Save(GetConfigFilePath("config.xml"));
        }

        public string GetLastApiKey()
        {
            // The stored value is always the protected form; the migration encrypts older plain
            // entries.
            return ConfigProtector.Unprotect(conf.Settings["LastApiKey"].Value);
        }

        public void SetLastApiKey(string value)
        {
            conf.Settings["LastApiKey"].Value = ConfigProtector.Protect(value);
        }

        public string GetVendorApiKey()
        {
            return ConfigProtector.Unprotect(GetUserSetting("VendorApiKey").Value);
        }

        public void SetVendorApiKey(string value)
        {
            GetUserSetting("VendorApiKey").Value = ConfigProtector.Protect(value);
        }

        /// <summary>
        /// The user node is chosen by the session's environment name and the id derived from the
        /// session API key.
        /// </summary>
        public ConfigSetting GetUserSetting(string setting)
        {
            string index = pelrivelCore.SessionEnv;
            string userId = pelrivelCore.UserNodeId(pelrivelCore.SessionApiKey);
            return conf.Settings[index][userId][setting];
        }

        /// <summary>
        /// Throws NoCompanySelectedException when no company is set. Dashes are stripped from the
        /// company id to build the element name.
        /// </summary>
        public ConfigSetting GetUserCompanySetting(string setting)
        {
            if (string.IsNullOrEmpty(CurrentCompany))
                throw new NoCompanySelectedException();

            return conf.Settings[pelrivelCore.SessionEnv][pelrivelCore.UserNodeId(pelrivelCore.SessionApiKey)]["Companies"]["ID" + CurrentCompany.Replace("-", "")][setting];
        }

        public bool hasEmailSettings()
        {
            return (!string.IsNullOrEmpty(conf.Settings["SMTP"]["Server"].Value));
        }

    }
}
