/*
 * Immutable holder that pairs a text alignment with a label and a code string; all three are set
 * once by the constructor and can only be read afterwards.
 */
using Licensing;

namespace Licensing
{
    class ItemReference
    {
        public ItemReference(TextAlignment alignment, string label, string code)
        {
            this.alignment = alignment;
            this.label = label;
            this.code = code;
        }

        public TextAlignment Alignment => alignment;

        public string Label => label;

        public string Code => code;

        readonly TextAlignment alignment;
        readonly string label;
        readonly string code;
    }
}
