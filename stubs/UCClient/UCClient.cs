// Stand-in for the maker's UCClient library, which cannot be had: only what Licensing.cs,
// Translation.cs and the forms (TranslateComponent) call. No dictionary is shipped, so every text
// translates to itself.
using System;
using System.Windows.Forms;
using System.Xml;

namespace UCClient
{
    public class Translation
    {
        public Translation(string product, string language)
        {
        }

        /// <summary>
        /// Returns the text with %1 and %2 replaced by the parameters; without an accelerator the
        /// '&amp;' markers are dropped.
        /// </summary>
        public string Translate(string text, bool accelerator, string p1, string p2)
        {
            string result = (text ?? "").Replace("%1", p1 ?? "").Replace("%2", p2 ?? "");
            return accelerator ? result : result.Replace("&", "");
        }

        /// <summary>
        /// Translates the form's text and its controls' texts, leaving accelerators in place. A text
        /// is written only when it changes (a WebBrowser refuses any Text).
        /// </summary>
        public void TranslateComponent(Control component)
        {
            string text = Translate(component.Text, true, "", "");
            if (text != component.Text)
                component.Text = text;
            foreach (Control child in component.Controls)
                TranslateComponent(child);
        }
    }

    /// <summary>
    /// An XML element addressed by backslash paths of child element names ("Errors\\Error").
    /// </summary>
    public class dbPacket
    {
        readonly XmlElement _Element;

        public dbPacket(XmlElement element)
        {
            _Element = element;
        }

        public string OuterXml
        {
            get { return _Element == null ? "" : _Element.OuterXml; }
        }

        public string this[string path]
        {
            get
            {
                XmlElement node = Find(path, false);
                return node == null ? "" : node.InnerText;
            }
            set { Find(path, true).InnerText = value; }
        }

        XmlElement Find(string path, bool create)
        {
            XmlElement node = _Element;
            foreach (string name in path.Split('\\'))
            {
                if (node == null)
                    return null;
                XmlElement child = node[name];
                if (child == null && create)
                    child = (XmlElement)node.AppendChild(node.OwnerDocument.CreateElement(name));
                node = child;
            }
            return node;
        }
    }

    /// <summary>
    /// The outcome of a service call: a status and, on success, the reply packet.
    /// </summary>
    public class dbResult
    {
        readonly dbPacket _Packet;

        public bool Success { get; }
        public string ErrorText { get; }

        public dbResult(string status, dbPacket packet)
        {
            Success = status == "SUCCESS";
            _Packet = packet;
            ErrorText = packet == null ? "" : packet["Description"];
        }

        public dbResult(string status, string errorCode, string errorText)
        {
            Success = status == "SUCCESS";
            ErrorText = errorText;
        }

        public string this[string path]
        {
            get { return _Packet == null ? "" : _Packet[path]; }
        }
    }
}
