// Stand-in for Seekafile's RTF text extractor: returns the plain text of an RTF file, handing the
// parsing on to the RtfPipe package (RTF to XHTML) and keeping the text of its elements.
using System.IO;
using System.Text;
using System.Xml;

namespace Seekafile.Plugin.Default
{
    public class RtfPlugin
    {
        public string getBody(string path)
        {
            string html;
            using (FileStream subor = File.OpenRead(path))
                html = RtfPipe.Rtf.ToHtml(subor, null);
            StringBuilder text = new StringBuilder();
            XmlReaderSettings nastavenie = new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment, DtdProcessing = DtdProcessing.Ignore };
            using (XmlReader citac = XmlReader.Create(new StringReader(html), nastavenie))
            {
                while (citac.Read())
                {
                    if (citac.NodeType == XmlNodeType.Text || citac.NodeType == XmlNodeType.Whitespace || citac.NodeType == XmlNodeType.SignificantWhitespace)
                        text.Append(citac.Value);
                    else if (citac.NodeType == XmlNodeType.Element)
                        text.Append(' ');
                }
            }
            return text.ToString().Trim();
        }
    }
}
