/*
 * Runs a WMI query for a class named by the caller and returns the first instance's name up to its
 * first '|'. It returns an empty string when there is no instance or when any error occurs.
 */
using System;
using System.Management;

namespace Pelrivel
{
    public class ConfigurationInformation
    {
        private string _configSetting = null;

        public ConfigurationInformation(string configurationSetting)
        {
            _configSetting = configurationSetting;
        }

        public string GetValue()
        {
            try
            {
                // Returning inside the loop means only the first result is read.
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(new WqlObjectQuery("select * from " + _configSetting)))
                using (ManagementObjectCollection results = searcher.Get())
                    foreach (ManagementObject share in results)
                        using (share)
                            return share["name"].ToString().Split(new char[] { '|' })[0];
            }
            catch (Exception)
            {}

            return "";
        }
    }
}
