/*
 * Keeps remembered positions and sizes of modal windows in memory, keyed by id, and stores them as
 * an XML string in an application setting. The constructor parses that setting once, and if
 * parsing fails in any way the store starts empty and the setting is blanked. SetEntry and
 * TryGetEntry work only on the dictionary; nothing is written back until Flush serialises every
 * entry.
 */
namespace WindowLayout {
    [System.ComponentModel.Composition.Export]
    internal class ModalPositionStore : S4.GUI.Interfaces.IModalPositionStore, IFlushable {
        private System.Collections.Generic.Dictionary<string, S4.GUI.Interfaces.ModalPosition> positions;

        public ModalPositionStore() {
            positions = new System.Collections.Generic.Dictionary<string, S4.GUI.Interfaces.ModalPosition>();
            if (!string.IsNullOrEmpty(Settings.Default.ModalWindowPositions)) {
                try {
                    LoadPositions();
                } catch (System.Exception) {
                    positions.Clear();
                    Settings.Default.ModalWindowPositions = "";
                }
            }
        }
        public void SetEntry(string id, S4.GUI.Interfaces.ModalPosition position) {
            ValidateId(id);
            positions[id] = position;
        }
        public S4.Core.Optional<S4.GUI.Interfaces.ModalPosition> TryGetEntry(string id) {
            ValidateId(id);
            if (positions.ContainsKey(id)) {
                // When the id is absent, the default Optional value is returned.
                return (S4.Core.Optional<S4.GUI.Interfaces.ModalPosition>)positions[id];
            }
            return default(S4.Core.Optional<S4.GUI.Interfaces.ModalPosition>);
        }
        public void Flush() {
            SavePositions();
        }
        /// <summary>
        /// Example: MainDialog2 passes, while 2Main, Main Dialog and Main_Dialog throw.
        /// </summary>
        private static void ValidateId(string id) {
            // The id becomes an XML element name when saving, so it must not contain spaces,
            // punctuation or markup characters, and it must start with a letter.
            if (id.Length == 0 || !char.IsLetter(id[0]) || System.Linq.Enumerable.Any(id, character => !char.IsLetterOrDigit(character))) {
                throw new System.ArgumentException("The control info id can only contain letters and numbers. No whitespace!");
            }
        }
        private void SavePositions() {
            System.Xml.Linq.XDocument document = CreateDocument();
            string text = ToXmlString(document);
            Settings.Default.ModalWindowPositions = text;
        }
        private static string ToXmlString(System.Xml.Linq.XDocument document) {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            Utf8StringWriter writer = new Utf8StringWriter(builder, System.Text.Encoding.UTF8);
            // Formatting is disabled, so the whole document is stored as one line in the setting.
            document.Save(writer, System.Xml.Linq.SaveOptions.DisableFormatting);
            string text = writer.ToString();
            return text;
        }
        private System.Xml.Linq.XDocument CreateDocument() {
            // Each entry becomes an element named by its id inside root, with the text
            // X|Y|Width|Height; for example, MainDialog holds 10|20|300|200.
            System.Xml.Linq.XDocument document = new System.Xml.Linq.XDocument(new object[]{new System.Xml.Linq.XElement("root", System.Linq.Enumerable.Select(positions, entry => new System.Xml.Linq.XElement(entry.Key, string.Format("{0}|{1}|{2}|{3}", entry.Value.X, entry.Value.Y, entry.Value.Width, entry.Value.Height))))})
            {
                Declaration = new System.Xml.Linq.XDeclaration("1.0", "utf-8", null)
            };
            return document;
        }
        private void LoadPositions() {
            System.Xml.Linq.XDocument document = System.Xml.Linq.XDocument.Parse(Settings.Default.ModalWindowPositions);
            foreach (System.Xml.Linq.XElement element in document.Root.Elements()) {
                this.AddEntry(element);
            }
        }
        private void AddEntry(System.Xml.Linq.XElement element) {
            // The fields are read in the order CreateDocument writes them, and any fields after
            // the fourth are ignored.
            string[] parts = element.Value.Split(new char[]{'|'});
            positions.Add(element.Name.ToString(), new S4.GUI.Interfaces.ModalPosition() {
                X = int.Parse(parts[0]),
                Y = int.Parse(parts[1]),
                Width = int.Parse(parts[2]),
                Height = int.Parse(parts[3])
            });
        }
        /// <summary>
        /// A plain StringWriter reports UTF-16, which XDocument.Save would write into the
        /// declaration; this writer reports the encoding it was given, so the declaration says
        /// utf-8.
        /// </summary>
        private class Utf8StringWriter : System.IO.StringWriter {
            private readonly System.Text.Encoding encoding;

            public Utf8StringWriter(System.Text.StringBuilder builder, System.Text.Encoding encoding) : base(builder) {
                this.encoding = encoding;
            }
            public override System.Text.Encoding Encoding {
                get {
                    return encoding;
                }
            }
        }
    }
}
