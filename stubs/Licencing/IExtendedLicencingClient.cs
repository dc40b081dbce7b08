// Stands in for IExtendedLicencingClient of the vendor's licensing definitions library (*.ExLicencing.Definitions),
// which no registry serves: a licensing client that also hands out its licence key; only the members the program calls.
using BELREREX.Licencing.Definitions;

namespace BELREREX.ExLicencing.Definitions
{
    public interface IExtendedLicencingClient : ILicencingClient
    {
        int GetLicenceKey(out byte[] licenceKey);
    }
}
