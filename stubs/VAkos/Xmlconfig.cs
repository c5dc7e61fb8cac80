// Stand-in for the outside XML settings library VAkos (no registry serves it): a small working
// replacement with only the members this project calls. Settings live in one XML file; each
// setting is an element, its value is the element's "value" attribute.
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace VAkos
{
    public class Xmlconfig
    {
        public XmlDocument xmldoc = new XmlDocument();

        // The service's threads load and save the same file; one at a time.
        private static readonly object FileLock = new object();

        /// <summary>
        /// Loads the file when it exists, else starts an empty document.
        /// </summary>
        public Xmlconfig(string path, bool create)
        {
            lock (FileLock)
            {
                if (File.Exists(path))
                    xmldoc.Load(path);
                else if (create)
                    xmldoc.AppendChild(xmldoc.CreateElement("Settings"));
            }
        }

        public ConfigSetting Settings
        {
            get { return new ConfigSetting(null, xmldoc.DocumentElement.Name, xmldoc); }
        }

        public void Save(string path)
        {
            lock (FileLock)
                xmldoc.Save(path);
        }
    }

    /// <summary>
    /// One element by its path; it is created only when a value is set under it.
    /// </summary>
    public class ConfigSetting
    {
        private readonly ConfigSetting parent;
        private readonly string name;
        private readonly XmlDocument doc;

        internal ConfigSetting(ConfigSetting parent, string name, XmlDocument doc)
        {
            this.parent = parent;
            this.name = name;
            this.doc = doc;
        }

        public ConfigSetting this[string childName]
        {
            get { return new ConfigSetting(this, childName, doc); }
        }

        private XmlElement Find()
        {
            if (parent == null)
                return doc.DocumentElement;
            XmlElement p = parent.Find();
            return p == null ? null : p[name];
        }

        private XmlElement Create()
        {
            if (parent == null)
                return doc.DocumentElement;
            XmlElement p = parent.Create();
            return p[name] ?? (XmlElement)p.AppendChild(doc.CreateElement(name));
        }

        public string Value
        {
            get
            {
                XmlElement e = Find();
                return e == null ? "" : e.GetAttribute("value");
            }
            set { Create().SetAttribute("value", value); }
        }

        public int intValue
        {
            get
            {
                int i;
                return int.TryParse(Value, out i) ? i : 0;
            }
        }

        public bool boolValue
        {
            get
            {
                bool b;
                return bool.TryParse(Value, out b) && b;
            }
        }

        /// <summary>
        /// Names of the child elements; only direct children are listed (callers pass false).
        /// </summary>
        public string[] ChildrenNames(bool recursive)
        {
            var names = new List<string>();
            XmlElement e = Find();
            if (e != null)
                foreach (XmlNode n in e.ChildNodes)
                    if (n is XmlElement)
                        names.Add(n.Name);
            return names.ToArray();
        }

        public int ChildCount(bool recursive)
        {
            return ChildrenNames(recursive).Length;
        }
    }
}
