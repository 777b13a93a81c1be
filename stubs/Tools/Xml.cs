// Stand-in for the frame's tools library: XML readers and writers with the frame's settings.
using System.IO;
using System.Text;
using System.Xml;
using ArchitectureLayer.Architecture;

namespace Tools.Xml
{
    /// <summary>Readers over a data file or over XML text.</summary>
    public static class Reading
    {
        /// <summary>A reader over a file of the data folder (the files manager resolves a relative path).</summary>
        public static XmlReader CreateXmlReaderFromFile(FilesManager filesManager, string path, bool ignoreWhitespace)
        {
            string file = filesManager != null ? filesManager.ExtractFileToIsoLatedStorage(path)[0] : path;
            return XmlReader.Create(file, Settings(ignoreWhitespace));
        }

        public static XmlReader CreateXmlReader(string xml, bool ignoreWhitespace)
        {
            return XmlReader.Create(new StringReader(xml), Settings(ignoreWhitespace));
        }

        private static XmlReaderSettings Settings(bool ignoreWhitespace)
        {
            return new XmlReaderSettings { IgnoreWhitespace = ignoreWhitespace, IgnoreComments = true, XmlResolver = null, DtdProcessing = DtdProcessing.Prohibit };
        }
    }

    /// <summary>Writers of the buffers the services exchange: one root element holding the content.</summary>
    public static class Writing
    {
        public static XmlWriter CreateXmlWriter(bool writeXmlDeclaration, bool writeIndent, StringBuilder output)
        {
            return XmlWriter.Create(output, new XmlWriterSettings { OmitXmlDeclaration = !writeXmlDeclaration, Indent = writeIndent });
        }

        /// <summary>Opens the document and its root element.</summary>
        public static void StartBuffer(XmlWriter writer, string rootName)
        {
            writer.WriteStartDocument();
            writer.WriteStartElement(rootName);
        }

        /// <summary>Closes the root element and the document, and flushes the writer.</summary>
        public static void CloseBuffer(XmlWriter writer)
        {
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
        }
    }
}
