/*
 * Reads signed plugin registrations for a license.
 */
using System.Collections.Generic;

namespace Licensing
{
    internal interface IWorkItemSource
    {
        System.Collections.Generic.IEnumerable<Licensing.PluginRegistration> ReadSignedPluginMetadata(eaba.License license);
    }
}
