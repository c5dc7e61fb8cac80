/*
 * Upgrades the XML configuration held by a Settings object in place, then deletes an old stats
 * file. MigrateConfig walks root, environment and user elements, protecting API key values,
 * renaming user nodes to a hashed id and dropping ApiKey children. Each helper reports whether it
 * changed the tree and skips input that is already migrated, so a second run changes nothing and
 * triggers no save.
 */
using System;
using System.IO;
using System.Xml;

namespace Pelrivel
{
    using VAkos;

    public static class ConfigMigration
    {
        public static void Run(Settings settings)
        {
            // Any failure in migrating or saving is swallowed, and the stats file is still deleted
            // afterwards.
            try
            {
                if (MigrateConfig(settings.conf))
                    settings.SaveSettings();
            }
            catch (Exception)
            {
            }

            DeleteStatsFile();
        }

        private static bool MigrateConfig(Xmlconfig conf)
        {
            XmlElement root = conf.xmldoc.DocumentElement;
            if (root == null) return false;

            bool changed = false;

            // The |= operator (rather than ||) lets every step run even after an earlier one has
            // set changed.
            changed |= EncryptValueAttr(root.SelectSingleNode("LastApiKey") as XmlElement);

            // ChildElements returns a copied list, so replacing a user element inside this loop
            // doesn't disturb the enumeration; text and comment nodes are left out.
            foreach (XmlElement env in ChildElements(root))
              foreach (XmlElement user in ChildElements(env))
                if (IsUserNode(user.Name))
                {
                    XmlElement node = user;
                    // Example: a node named ID1a2b has rest 1a2b, which is not 64 hex characters,
                    // so it becomes ID plus the SHA-256 hex of 1a2b. Later steps must use the new
                    // node, because the old one is detached and emptied.
                    string rest = user.Name.Substring(2);
                    if (!IsHashed(rest))
                    {
                        node = RenameElement(user, "ID" + ConfigProtector.Sha256Hex(rest));
                        changed = true;
                    }
                    changed |= RemoveChild(node, "ApiKey");
                    changed |= EncryptValueAttr(node.SelectSingleNode("VendorApiKey") as XmlElement);
                }

            return changed;
        }

        private static System.Collections.Generic.IEnumerable<XmlElement> ChildElements(XmlElement parent)
        {
            var list = new System.Collections.Generic.List<XmlElement>();
            foreach (XmlNode n in parent.ChildNodes)
            {
                var e = n as XmlElement;
                if (e != null) list.Add(e);
            }
            return list;
        }

        private static bool IsUserNode(string name)
        {
            // Needs the case-sensitive prefix ID and at least one hex digit of either case after
            // it.
            if (name == null || name.Length <= 2 || name[0] != 'I' || name[1] != 'D') return false;
            for (int i = 2; i < name.Length; i++)
                if (!Uri.IsHexDigit(name[i])) return false;
            return true;
        }

        private static bool IsHashed(string rest)
        {
            if (rest.Length != 64) return false;
            foreach (char c in rest) if (!Uri.IsHexDigit(c)) return false;
            return true;
        }

        private static bool EncryptValueAttr(XmlElement element)
        {
            if (element == null) return false;
            XmlAttribute attr = element.Attributes["value"];
            if (attr == null) return false;
            // Skipping empty and already protected values keeps a value from being protected
            // twice.
            if (string.IsNullOrEmpty(attr.Value) || ConfigProtector.IsProtected(attr.Value)) return false;
            attr.Value = ConfigProtector.Protect(attr.Value);
            return true;
        }

        private static bool RemoveChild(XmlElement parent, string childName)
        {
            var child = parent.SelectSingleNode(childName) as XmlElement;
            if (child == null) return false;
            parent.RemoveChild(child);
            return true;
        }

        private static XmlElement RenameElement(XmlElement old, string newName)
        {
            var neu = old.OwnerDocument.CreateElement(newName);
            foreach (XmlAttribute a in old.Attributes) neu.SetAttribute(a.Name, a.Value);
            while (old.FirstChild != null) neu.AppendChild(old.FirstChild);
            old.ParentNode.ReplaceChild(neu, old);
            return neu;
        }

        private static void DeleteStatsFile()
        {
            try
            {
                string statsFile = Path.Combine(Constants.APP_DATA_DIR, "stats.xml");
                if (File.Exists(statsFile)) File.Delete(statsFile);
            }
            catch (Exception)
            {
            }
        }
    }
}
