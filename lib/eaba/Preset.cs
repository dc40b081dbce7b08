using System.Collections.Generic;
using System.Linq;
using S3;

namespace eaba
{
    /// <summary>
    /// A line-array configuration as a GLL configuration file (.xglc) holds it: the frame (rigging type) key and the
    /// boxes hung from it, top down. Read and Write use the document's keys Type and Element (one line a box, see
    /// ArrayElement); a box line that does not parse throws InvalidDataException.
    /// </summary>
    public class Preset
    {
        private string typeKey = "";

        public IList<ArrayElement> Elements { get; } = new List<ArrayElement>();

        public string GetTypeKey() => typeKey;

        /// <summary>
        /// Takes the frame and hangs its default boxes from it, each with the inputs of its box type in the library.
        /// </summary>
        public void SetType(SystemContent library, ItemEntry frame)
        {
            typeKey = frame.Name;
            Elements.Clear();
            foreach (string box in frame.DefaultBoxes)
                Elements.Add(CreateElement(library, box));
        }

        /// <summary>
        /// Drops boxes from the bottom, or adds boxes below of the type of the box above (the library's first box
        /// type under an empty frame), to count boxes.
        /// </summary>
        public void SetElementCount(SystemContent library, int count)
        {
            while (Elements.Count > count)
                Elements.RemoveAt(Elements.Count - 1);
            while (Elements.Count < count)
                Elements.Add(CreateElement(library, Elements.Count > 0 ? Elements[Elements.Count - 1].GetTypeName() : library.ArrayTypes[0].Name));
        }

        private static ArrayElement CreateElement(SystemContent library, string boxType)
        {
            var element = new ArrayElement();
            element.SetType(boxType, library.ArrayTypes.Find(boxType)?.Inputs.Count ?? 0);
            return element;
        }

        public void Read(SystemDocument document)
        {
            typeKey = document.GetValue("Type") ?? "";
            Elements.Clear();
            foreach (ArrayElement element in document.GetValues("Element").Select(ArrayElement.Parse))
                Elements.Add(element);
        }

        public void Write(SystemDocument document)
        {
            document.Add("Type", typeKey);
            foreach (ArrayElement element in Elements)
                document.Add("Element", element.Format());
        }
    }
}
