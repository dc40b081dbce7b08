/*
 * Builds a flag filter from two name/value pairs through the injected filter factory. The
 * container supplies both dependencies, and the constructor rejects null for either.
 */
using System.ComponentModel.Composition;
using App.Ui;
using Geometry;

namespace Licensing
{
    [Export]
    internal class FocusCompatibilityFilterProvider : IUiProvider
    {
        private readonly IFlagFilterFactory filterFactory;
        private readonly IProjectSettings applicationCustomization;
        public FocusCompatibilityFilterProvider(IFlagFilterFactory flagsMatchSpecificValuesFilterFactory, IProjectSettings applicationCustomization)
        {
            ArgumentGuard.ThrowIfNullNamed(flagsMatchSpecificValuesFilterFactory, "flagsMatchSpecificValuesFilterFactory");
            ArgumentGuard.ThrowIfNullNamed(applicationCustomization, "applicationCustomization");
            this.filterFactory = flagsMatchSpecificValuesFilterFactory;
            this.applicationCustomization = applicationCustomization;
        }
        public IFlagFilter GetUi()
        {
            // The first flag's name comes from the project settings' LicenseFileName and the
            // second is a fixed key; both take FlagStateConverter's string form of true. The array
            // is rebuilt on every call, so a changed LicenseFileName is used the next time.
            Flag[] items = new[]
                               {
                                   new Flag(this.applicationCustomization.LicenseFileName, FlagStateConverter.FlagToString(true)),
                                   new Flag("FocusCompatibilityV3_1_13", FlagStateConverter.FlagToString(true))
                               };
            return this.filterFactory.CreateFlagFilter(items);
        }
    }
}
