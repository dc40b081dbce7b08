/*
 * Turns a license into a flag that reports whether the injected checker accepts it. The flag key
 * is the license file name from the project settings, read once at construction. The flag value is
 * the boolean result converted by FlagStateConverter.
 */
namespace Licensing
{
    using s4fs;
    using global::Geometry;

    [System.ComponentModel.Composition.Export]
    internal class LicenseStatusProvider : IEntryNamer
    {
        private readonly IPathChecker licenseValidator;
        private readonly string productName;

        public LicenseStatusProvider(IPathChecker licenseValidator, IProjectSettings settings){
            ArgumentGuard.ThrowIfNullNamed(licenseValidator, "gllLicenseValidator");
            ArgumentGuard.ThrowIfNullNamed(settings, "appCustomization");
            this.licenseValidator=licenseValidator;
            this.productName=settings.LicenseFileName;
        }

        public string ProductName{get{
            return this.productName;
        }
        }

        public ItemFlag GetLicenseEntry(eaba.License license){
            bool isValid=this.licenseValidator.IsValid(license);
            return new ItemFlag(this.ProductName, FlagStateConverter.FlagToString(isValid));
        }
    }
}
