/*
 * Decides whether a License is valid by asking an injected IPathResolver about its components and
 * license state, and an IProjectSettings for the license level that every component must meet.
 * IsValid first walks the components, checking each name and version against that level. It then
 * requires license data to be present and the authorization flag to be set. Both injected objects
 * are null-checked once in the constructor and reused on every call.
 */
using System;
using eaba;

namespace Licensing
{
    internal class LicenseValidator : IPathChecker
    {
        private readonly IPathResolver       telvetixBaseLicenseChecking;
        private readonly IProjectSettings    applicationCustomization;
        
        public LicenseValidator( IPathResolver    licenseChecking
                               , IProjectSettings customization )
        {
            ValidateArguments( licenseChecking
                             , customization );

            telvetixBaseLicenseChecking  = licenseChecking;
            applicationCustomization = customization;
        }

        public bool IsValid( License license )
        {
            // The checks short-circuit in this order: the component loop runs first, and the data
            // and flag checks run only if every component passes.
            return AreComponentsLicensed( license )
                   &&
                   HasLicense    ( license );
        }

        private bool HasLicense( License license )
        {
            return telvetixBaseLicenseChecking.HasLicenseData( license ) 
                   && 
                   telvetixBaseLicenseChecking.IsLicenseFlagSet( license );
        }

        private bool AreComponentsLicensed( License license )
        {
            int itemsCount = telvetixBaseLicenseChecking.GetComponentCount( license );

            // With zero components the loop never runs and the result rests on HasLicense alone;
            // the first failing index stops the scan.
            for ( int i = 0; i < itemsCount; ++i )
            {
                if ( !IsComponentLicensed( i
                                         , license ) )
                {
                    return false;
                }
            }

            return true;
        }

        private bool IsComponentLicensed( int     index
                                        , License license )
        {
            string componentName    = telvetixBaseLicenseChecking.GetComponentName( license, index );
            string componentVersion = telvetixBaseLicenseChecking.GetComponentVersion( license, index );

            return telvetixBaseLicenseChecking.CheckLicense( license, applicationCustomization.LicenseLevel, componentName, componentVersion );
        }

        private static void ValidateArguments( IPathResolver    licenseChecking
                                             , IProjectSettings customization )
        {
            // The names reported in the exception are the field names, not the constructor
            // parameter names.
            ThrowIfNull( licenseChecking , "telvetixBaseLicenseChecking" );
            ThrowIfNull( customization   , "applicationCustomization"    );
        }

        private static void ThrowIfNull( object argument
                                       , string argumentName     )
        {
            if ( argument == null )
            {
                throw new ArgumentNullException( argumentName );
            }
        }
    }
}
