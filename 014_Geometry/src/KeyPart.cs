using System;

namespace Geometry
{
    internal class KeyPart
    {
        // to insert a literal #, use ##
        // to insert an integer value, use #Iv, where v is a positive or negative integer, e.g. #I3, #I-5

        private const string Marker = "#";
        internal const char MarkerChar = '#';
        private const string EscapedMarker = "##";
        private const char RawTag = 'R';
        private const string RawPrefix = "#R";
        private const char IntTag = 'I';
        private const string IntPrefix = "#I";
        private const char TextTag = 'D';
        private const string TextPrefix = "#D";
        private const char ExtraTag = 'E';
        private const string ExtraPrefix = "#E";
        internal const char KeyTag = 'K';
        internal const string KeyPrefix = "#K";

        private readonly string serializedKey;
        private readonly int intValue;
        private readonly string textValue;
        private readonly PipelineStage kind;

        // Parse function
        internal KeyPart(PipelineStage kind, string text, int value)
        {
            // Text keeps what was passed even for kinds whose string form omits it, so a part
            // parsed back from #R has null Text and IntValue 0.
            textValue = text;
            this.kind = kind;
            switch (kind)
            {
                case PipelineStage.First:
                    serializedKey = text.Replace("#", KeyPart.EscapedMarker);
                    intValue = 0;
                    return;
                case PipelineStage.Second:
                    serializedKey = KeyPart.RawPrefix;
                    intValue = 0;
                    return;
                case PipelineStage.Fourth:
                    serializedKey = KeyPart.IntPrefix + value;
                    intValue = value;
                    return;
                case PipelineStage.Third:
                    // The text follows the prefix, with # doubled as for plain text.
                    serializedKey = KeyPart.TextPrefix + (text ?? "").Replace("#", KeyPart.EscapedMarker);
                    intValue = 0;
                    return;
                case PipelineStage.Fifth:
                    serializedKey = KeyPart.ExtraPrefix + value;
                    intValue = value;
                    return;
                default:
                    throw new Exception("Unknown key part type.");
            }
        }

        // Reverse parse function
        internal KeyPart(string key)
        {
            // SerializedKey is kept exactly as given, not rebuilt from the parsed parts.
            serializedKey = key;
            // An empty key throws on this index, and a lone "#" throws on key[1] below.
            if (key[0] != '#')
            {
                textValue = key.Replace(KeyPart.EscapedMarker, "#");
                kind = PipelineStage.First;
                return;
            }
            switch (key[1])
            {
                case '#':
                    // A key starting with ## is plain text, so the whole key is unescaped: "##ab"
                    // gives "#ab".
                    textValue = key.Replace(KeyPart.EscapedMarker, "#");
                    kind = PipelineStage.First;
                    return;
                case 'I':
                    // Convert.ToInt32 throws FormatException on a non-numeric tail and
                    // OverflowException outside the int range; "#I-5" gives -5.
                    intValue = System.Convert.ToInt32(key.Substring(2));
                    kind = PipelineStage.Fourth;
                    return;
                case 'D':
                    // "#Dab##c" gives Text "ab#c".
                    textValue = key.Substring(2).Replace(KeyPart.EscapedMarker, "#");
                    kind = PipelineStage.Third;
                    return;
                case 'E':
                    intValue = System.Convert.ToInt32(key.Substring(2));
                    kind = PipelineStage.Fifth;
                    return;
                case 'R':
                    kind = PipelineStage.Second;
                    return;
                default:
                    throw new Exception("Error in load/save: unknown control sequence: #" + key[1]);
            }
        }

        internal PipelineStage Kind {
            get {
                return kind;
            }
        }

        internal int IntValue {
            get {
                return intValue;
            }
        }

        internal string Text {
            get {
                return textValue;
            }
        }

        internal string SerializedKey {
            get {
                return serializedKey;
            }
        }
    }
}
