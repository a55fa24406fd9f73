// Replacement for AMS.Profile (not served): the sectioned XML profile class Xml, with the members the
// display core's XmlConfigSettings calls. The file looks like
//   <profile><section name="S"><entry name="E">value</entry></section></profile>
// Values are kept as text; a missing file, section or entry reads as null (or the given default).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace AMS.Profile
{
    /// <summary>A profile kept in an XML file, read and written per section and entry.</summary>
    public class Xml
    {
        private const string RootName = "profile";
        private XmlBuffer buffer;

        public Xml(string fileName)
        {
            Name = fileName;
        }

        /// <summary>The path of the XML file.</summary>
        public string Name { get; }

        /// <summary>
        /// Keeps the document in memory until the returned buffer is disposed, which writes it back
        /// once if anything changed. Without a buffer each call loads and saves the file itself.
        /// </summary>
        public XmlBuffer Buffer()
        {
            if (buffer == null)
                buffer = new XmlBuffer(this, Load());
            return buffer;
        }

        internal void EndBuffer(XmlBuffer b)
        {
            if (buffer == b)
                buffer = null;
        }

        private XmlDocument Load()
        {
            var doc = new XmlDocument();
            if (File.Exists(Name))
                doc.Load(Name);
            return doc;
        }

        internal void Save(XmlDocument doc)
        {
            using (var writer = new XmlTextWriter(Name, Encoding.UTF8) { Formatting = Formatting.Indented })
                doc.Save(writer);
        }

        private XmlDocument Document => buffer != null ? buffer.Document : Load();

        private void Changed(XmlDocument doc)
        {
            if (buffer != null)
                buffer.Changed = true;
            else
                Save(doc);
        }

        private static XmlElement Section(XmlDocument doc, string section)
        {
            return doc.DocumentElement?.ChildNodes.OfType<XmlElement>()
                .FirstOrDefault(e => e.Name == "section" && e.GetAttribute("name") == section);
        }

        private static XmlElement Entry(XmlElement section, string entry)
        {
            return section?.ChildNodes.OfType<XmlElement>()
                .FirstOrDefault(e => e.Name == "entry" && e.GetAttribute("name") == entry);
        }

        /// <summary>Stores the value's text; a null value removes the entry.</summary>
        public void SetValue(string section, string entry, object value)
        {
            if (section == null)
                throw new ArgumentNullException(nameof(section));
            if (entry == null)
                throw new ArgumentNullException(nameof(entry));
            if (value == null)
            {
                RemoveEntry(section, entry);
                return;
            }

            XmlDocument doc = Document;
            if (doc.DocumentElement == null)
            {
                doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
                doc.AppendChild(doc.CreateElement(RootName));
            }

            XmlElement sectionNode = Section(doc, section);
            if (sectionNode == null)
            {
                sectionNode = doc.CreateElement("section");
                sectionNode.SetAttribute("name", section);
                doc.DocumentElement.AppendChild(sectionNode);
            }

            XmlElement entryNode = Entry(sectionNode, entry);
            if (entryNode == null)
            {
                entryNode = doc.CreateElement("entry");
                entryNode.SetAttribute("name", entry);
                sectionNode.AppendChild(entryNode);
            }

            entryNode.InnerText = Convert.ToString(value, CultureInfo.InvariantCulture);
            Changed(doc);
        }

        /// <summary>The entry's text, or null when the file, section or entry is missing.</summary>
        public object GetValue(string section, string entry)
        {
            return Entry(Section(Document, section), entry)?.InnerText;
        }

        public string GetValue(string section, string entry, string defaultValue)
        {
            return GetValue(section, entry) as string ?? defaultValue;
        }

        public int GetValue(string section, string entry, int defaultValue)
        {
            return int.TryParse(GetValue(section, entry) as string, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value)
                ? value : defaultValue;
        }

        public double GetValue(string section, string entry, double defaultValue)
        {
            return double.TryParse(GetValue(section, entry) as string, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double value)
                ? value : defaultValue;
        }

        /// <summary>"True"/"False" in any case, or a number (non-zero is true).</summary>
        public bool GetValue(string section, string entry, bool defaultValue)
        {
            string text = GetValue(section, entry) as string;
            if (bool.TryParse(text, out bool value))
                return value;
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int number))
                return number != 0;
            return defaultValue;
        }

        /// <summary>The entry names of the section, in file order; empty when it is missing.</summary>
        public string[] GetEntryNames(string section)
        {
            XmlElement sectionNode = Section(Document, section);
            if (sectionNode == null)
                return new string[0];
            return sectionNode.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "entry")
                .Select(e => e.GetAttribute("name")).ToArray();
        }

        /// <summary>The section names, in file order; empty when the file is missing.</summary>
        public string[] GetSectionNames()
        {
            XmlDocument doc = Document;
            if (doc.DocumentElement == null)
                return new string[0];
            return doc.DocumentElement.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "section")
                .Select(e => e.GetAttribute("name")).ToArray();
        }

        public void RemoveEntry(string section, string entry)
        {
            XmlDocument doc = Document;
            XmlElement entryNode = Entry(Section(doc, section), entry);
            if (entryNode == null)
                return;
            entryNode.ParentNode.RemoveChild(entryNode);
            Changed(doc);
        }

        public void RemoveSection(string section)
        {
            XmlDocument doc = Document;
            XmlElement sectionNode = Section(doc, section);
            if (sectionNode == null)
                return;
            sectionNode.ParentNode.RemoveChild(sectionNode);
            Changed(doc);
        }
    }

    /// <summary>An open profile document; disposing it writes the changes once and closes it.</summary>
    public class XmlBuffer : IDisposable
    {
        private readonly Xml profile;

        internal XmlBuffer(Xml profile, XmlDocument document)
        {
            this.profile = profile;
            Document = document;
        }

        internal XmlDocument Document { get; }

        internal bool Changed { get; set; }

        public void Flush()
        {
            if (Changed)
                profile.Save(Document);
            Changed = false;
        }

        public void Dispose()
        {
            Flush();
            profile.EndBuffer(this);
        }
    }
}
