namespace Licensing
{
    /// <summary>
    /// Defines a reference to an available language file, with the technical
    /// culture name and culture's native name.
    /// </summary>
    public class CultureOption
    {
        /// <summary>
        /// The native name is what ToString shows, so lists display the language in its own script.
        /// </summary>
        private readonly string nativeName;
        private readonly string languageTag;

        internal CultureOption(string languageTag, string nativeName)
        {
            this.languageTag = languageTag;
            this.nativeName = nativeName;
        }

        /// <summary>
        /// Gets the technical name of the culture.
        /// </summary>
        public string LanguageTag
        {
            get
            {
                return this.languageTag;
            }
        }

        /// <summary>
        /// Gets the culture's native name.
        /// </summary>
        /// <returns>
        /// The culture's native name.
        /// </returns>
        public override string ToString()
        {
            return this.nativeName;
        }
    }
}
