// Stands in for a vendor's licensing client DLL (the "Licencing Dll" that the program loads in a sandbox and asks
// through IExtendedLicencingClient). It ALWAYS REFUSES: no licence is ever granted. Every call answers with the
// error code Refused and no data, and GetLastError says why.
using BELREREX.ExLicencing.Definitions;

namespace BELREREX.ExLicencing
{
    public class RefusingLicencingClient : IExtendedLicencingClient
    {
        public const int Refused = 1;

        public int InitLibrary() => Refused;

        public int ReleaseLibrary() => Refused;

        public int GetLicenceInfo(out int code, out string text)
        {
            code = Refused;
            text = null;
            return Refused;
        }

        public void GetProductInfo(out string first, out string second)
        {
            first = null;
            second = null;
        }

        public int GetLocalInfo(out string first, out string second)
        {
            first = null;
            second = null;
            return Refused;
        }

        public int GetLocalData(out byte[] data) => Refuse(out data);

        public int GetReference(out byte[] reference) => Refuse(out reference);

        public int GetImportReference(out byte[] reference) => Refuse(out reference);

        public int GetExportData(byte[] request, out byte[] exportData) => Refuse(out exportData);

        public int GetLicenceKey(out byte[] licenceKey) => Refuse(out licenceKey);

        public int Terminate(bool flag, out byte[] data) => Refuse(out data);

        public int Import(byte[] data) => Refused;

        public int SetLicence(byte[] licence) => Refused;

        public int Remove() => Refused;

        public string GetLastError() => "No licence is granted: this licensing client is a stand-in that always refuses.";

        private static int Refuse(out byte[] data)
        {
            data = null;
            return Refused;
        }
    }
}
