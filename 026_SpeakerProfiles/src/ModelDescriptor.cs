namespace SpeakerProfiles
{
    /// <summary>
    /// Holds four strings exactly as given. ModelDescriptorFactory fills Value with the model name,
    /// Text with the version, Label with the manufacturer and Units with the description.
    /// </summary>
    public class ModelDescriptor : IModelDescriptor
    {
        private readonly string value;
        private readonly string text;
        private readonly string label;
        private readonly string units;

        public ModelDescriptor(
            string value,
            string text,
            string label,
            string units)
        {
            this.value = value;
            this.text = text;
            this.label = label;
            this.units = units;
        }

        public string Value => value;

        public string Text => text;

        public string Label => label;

        public string Units => units;
    }
}
