using System.ComponentModel.Composition;
using s4synui;
using Geometry;

namespace Licensing
{
    /// <summary>
    /// Builds a filter that requires both the license flag and the FocusCompatibilityV3_1_13 flag
    /// to be true.
    /// </summary>
    [Export]
    internal class FocusCompatibilityFilterProvider : IUiProvider
    {
        private readonly uftw filterFactory;
        private readonly IProjectSettings applicationCustomization;
        public FocusCompatibilityFilterProvider(uftw flagsMatchSpecificValuesFilterFactory, IProjectSettings applicationCustomization)
        {
            ArgumentGuard.ThrowIfNullNamed(flagsMatchSpecificValuesFilterFactory, "flagsMatchSpecificValuesFilterFactory");
            ArgumentGuard.ThrowIfNullNamed(applicationCustomization, "applicationCustomization");
            this.filterFactory = flagsMatchSpecificValuesFilterFactory;
            this.applicationCustomization = applicationCustomization;
        }
        public ufsm GetUi()
        {
            ufsj[] items = new[]
                               {
                                   new ufsj(this.applicationCustomization.LicenseFileName, FlagStateConverter.FlagToString(true)),
                                   new ufsj("FocusCompatibilityV3_1_13", FlagStateConverter.FlagToString(true))
                               };
            return this.filterFactory.mtoj(items);
        }
    }
}
