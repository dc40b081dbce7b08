/*
 * Answers, as a MEF export, whether the system described by a query result is licensed.
 * IsSystemLicensed converts the query into media info, resolves a License from that info, and
 * hands the License to the injected IPathChecker. The three collaborators are supplied once
 * through the constructor, checked against null, and then used in that fixed order on every call.
 */
using System.ComponentModel.Composition;
using eaba;
using s4sy;
using Geometry;

namespace Licensing
{
    /// <summary>
    /// With no contract given, [Export] lets a MEF container discover this type and supply it to
    /// importers under its own class type.
    /// </summary>
    [Export]
    internal class SystemLicenseChecker : IItemFilter
    {
        private readonly IScopeHandle           systemDefinitionInfoFactory;
        private readonly IPathChecker           gllLicenseValidator;
        private readonly IReferenceResolver     genSystemFromSystemDefinitionInfoFactory;

        public SystemLicenseChecker( IScopeHandle       definitionInfoFactory
                                   , IPathChecker       licenseValidator
                                   , IReferenceResolver systemFactory )
        {
            ValidateArguments( definitionInfoFactory
                             , licenseValidator
                             , systemFactory );

            systemDefinitionInfoFactory              = definitionInfoFactory;
            gllLicenseValidator                      = licenseValidator;
            genSystemFromSystemDefinitionInfoFactory = systemFactory;
        }

        public  bool IsSystemLicensed( IQueryResult query )
        {
            // Each step feeds the next: the converted info selects the License, and that License's
            // validity is the result.
            IMediaInfo systemDefinitionInfo = CreateSystemDefinitionInfo( query );
            License    gllInstance          = ResolveLicense( systemDefinitionInfo );

            return IsLicenseValid( gllInstance );
        }

        #region Helpers

        private  bool IsLicenseValid( License license )
        {
            return gllLicenseValidator.IsValid( license );
        }

        private  License ResolveLicense( IMediaInfo systemDefinitionInfo )
        {
            return genSystemFromSystemDefinitionInfoFactory.ResolveReference( systemDefinitionInfo );
        }

        private  IMediaInfo CreateSystemDefinitionInfo( IQueryResult query )
        {
            return systemDefinitionInfoFactory.Convert( query );
        }

        private static void ValidateArguments( IScopeHandle       definitionInfoFactory
                                             , IPathChecker       licenseValidator
                                             , IReferenceResolver systemFactory  )
        {
            // The reported names are the field names rather than the parameter names.
            ArgumentGuard.ThrowIfNullNamed( definitionInfoFactory, "systemDefinitionInfoFactory" );
            ArgumentGuard.ThrowIfNullNamed( licenseValidator,      "gllLicenseValidator"      );
            ArgumentGuard.ThrowIfNullNamed( systemFactory,         "genSystemFromSystemDefinitionInfoFactory"  );
        }

        #endregion
    }
}
