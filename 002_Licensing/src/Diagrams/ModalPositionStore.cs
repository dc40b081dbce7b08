/*
 * Keeps each window's position and size in memory by id and persists them all as one XML string in
 * the ModalWindowPositions setting. The constructor loads that string, and Save rebuilds it from
 * the dictionary. Each entry becomes an element named after its id whose text is
 * "x|y|width|height", which is why ids are limited to valid element names.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.ComponentModel.Composition;
using Castle.Core.Internal;
using S4.Core;
using s4gco;

namespace Diagrams
{
    [Export] // The attribute is the way MEF knows this class is available
    class ModalPositionStore : IControlInfoProvider, IPositionStore
    {
        private readonly Dictionary<string, ControlInfo> Dictionary;

        #region constructor
        public ModalPositionStore()
        {
            Dictionary = new Dictionary<string, ControlInfo>();

            if (!Settings_Default.Default.ModalWindowPositions.IsNullOrEmpty())
            {
                try
                {
                    importFromXML();
                }
                catch (Exception)
                {
                    // Any bad number, missing field or duplicate element name discards the whole
                    // stored string and leaves the store empty.
                    Dictionary.Clear();
                    Settings_Default.Default.ModalWindowPositions = "";
                }
            }
        }
        #endregion


        public void AddEntry(string id, ControlInfo data)
        {
            Assert(id);
            // Uses indexer assignment, so an existing id is overwritten.
            Dictionary[id] = data;
        }

        public Optional<ControlInfo> GetEntry(string id)
        {
            Assert(id);

            if( Dictionary.ContainsKey(id) )
            {
                return Dictionary[id];
            }

            // An unknown id yields the default Optional value.
            return default(Optional<ControlInfo>);
        }


        public void Save()
        {
            doExport();
        }

        private static string toXml(System.Xml.Linq.XDocument dokument)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // StringWriter reports UTF-16 by default; overriding Encoding makes the saved
            // declaration say utf-8.
            StringWriter stringWriter = new Utf8StringWriter(stringBuilder, Encoding.UTF8);
            // DisableFormatting keeps the stored string on one line without indentation.
            dokument.Save(stringWriter, SaveOptions.DisableFormatting );
            string output = stringWriter.ToString();
            return output;
        }


        private class Utf8StringWriter : StringWriter
        {
            private readonly Encoding encoding;

            public Utf8StringWriter(StringBuilder sb, Encoding encoding) : base (sb) => this.encoding = encoding;
    
            public override Encoding Encoding => encoding;
        }

        
        ///////////////////////// private methods /////////////////////////

        #region Y
        private static void Assert(string id)
        {
            // The id becomes an XML element name, so only letters and digits are accepted, and
            // an empty id or one starting with a digit is rejected.
            if(id.Any( c => !char.IsLetterOrDigit(c) ) || id.Length == 0 || char.IsDigit(id[0]))
            {
                throw new ArgumentException("The control info id can only contain letters and numbers. No whitespace!");
            }
        }

        #region Y
        private void doExport()
        {
            var doc = produceSaveDoc();
            Settings_Default.Default.ModalWindowPositions = toXml(doc);
        }
        #endregion

        
        #region Y
        private XDocument produceSaveDoc()
        {
            return new XDocument(new XDeclaration("1.0", "utf-8", null), new XElement("root", Dictionary.Select(MakeXelement) ));
        }

        private static XElement MakeXelement(KeyValuePair<string, ControlInfo> entry)
        {
            // For example, under id Dialog1, LocationX 10, LocationY 20, Width 300 and Height 200
            // become <Dialog1>10|20|300|200</Dialog1>.
            return new XElement(entry.Key, string.Format("{0}|{1}|{2}|{3}", entry.Value.LocationX, entry.Value.LocationY, entry.Value.Width, entry.Value.Height));
        }
        #endregion

        #region Y
        private void importFromXML()
        {
            var doc = XDocument.Parse( Settings_Default.Default.ModalWindowPositions );
            foreach (XElement x in doc.Root.Elements())
            { 
                applyApply(x);
            }
        }

        private void applyApply(XElement x)
        {
            // Needs at least four fields; any extra fields are ignored. Dictionary.Add throws on a
            // repeated element name, and the constructor's catch turns that into a reset.
            string[] slupVal = x.Value.Split(new[] {'|'});
            Dictionary.Add(
                x.Name.ToString(),
                new ControlInfo
                {
                    LocationX = int.Parse(slupVal[0]),
                    LocationY = int.Parse(slupVal[1]),
                    Width = int.Parse(slupVal[2]),
                    Height = int.Parse(slupVal[3])
                });
        }
        #endregion
        #endregion
    }
}
