/*
 * Exposes an input filter definition through ILabelled, rejecting a null definition at
 * construction.
 */
namespace Licensing
{
    class FilterDefinitionView : ILabelled
    {
        private readonly s4sogll.InputFilter definition;

        public  FilterDefinitionView(s4sogll.InputFilter filterDefinition)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(filterDefinition, nameof(filterDefinition));
            definition = filterDefinition;
        }

        public  string Label => definition.Label;

        /// <summary>
        /// The description is the filter's key, not a separate text.
        /// </summary>
        public  string Description => definition.Key;
    }
}
