// Stand-in for the program's outside XML library (XML.XMLReader, XML.XMLWriter), which no
// registry serves: it hands the work to System.Xml, writing indented UTF-8 and reporting every
// node, whitespace included. The reader reads the whole file at Open, leaving it free.
using System.IO;
using System.Text;
using System.Xml;

namespace XML
{
    public class XMLWriter
    {
        private XmlTextWriter w;

        public void Open(string Path)
        {
            w = new XmlTextWriter(Path, new UTF8Encoding(false));
            w.Formatting = Formatting.Indented;
            w.WriteStartDocument();
        }

        public void WriteStartElement(string Name)
        {
            w.WriteStartElement(Name);
        }

        public void WriteAttributeString(string Name, string Value)
        {
            w.WriteAttributeString(Name, Value);
        }

        public void WriteElementString(string Name, string Value)
        {
            w.WriteElementString(Name, Value);
        }

        public void WriteEndElement()
        {
            w.WriteEndElement();
        }

        public void Close()
        {
            w.Close();
        }
    }

    public class XMLReader
    {
        private XmlTextReader r;

        public void Open(string Path)
        {
            r = new XmlTextReader(new MemoryStream(File.ReadAllBytes(Path)));
            r.WhitespaceHandling = WhitespaceHandling.All;
        }

        public bool Read()
        {
            return r.Read();
        }

        public string NodeType
        {
            get { return r.NodeType.ToString(); }
        }

        public string Name
        {
            get { return r.Name; }
        }

        public string Value
        {
            get { return r.Value; }
        }

        public int AttributeCount
        {
            get { return r.AttributeCount; }
        }

        public bool MoveToAttribute(string Name)
        {
            return r.MoveToAttribute(Name);
        }

        public void Close()
        {
            // Open may have failed before there was a reader.
            if (r != null)
                r.Close();
        }
    }
}
