// Stands in for ILicencingClient of the vendor's licensing definitions library (*.Licencing.Definitions), which no
// registry serves: the calls of a vendor's licensing client DLL, with only the members the program calls.
namespace BELREREX.Licencing.Definitions
{
    public interface ILicencingClient
    {
        int InitLibrary();

        int ReleaseLibrary();

        int GetLicenceInfo(out int code, out string text);

        void GetProductInfo(out string first, out string second);

        int GetLocalInfo(out string first, out string second);

        int GetLocalData(out byte[] data);

        int GetReference(out byte[] reference);

        int GetImportReference(out byte[] reference);

        int GetExportData(byte[] request, out byte[] exportData);

        int Import(byte[] data);

        int SetLicence(byte[] licence);

        int Remove();

        int Terminate(bool flag, out byte[] data);

        string GetLastError();
    }
}
