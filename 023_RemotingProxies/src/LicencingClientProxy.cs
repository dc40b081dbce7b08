/*
 * Forwards licensing calls to a wrapped IExtendedLicencingClient from an object marshaled by
 * reference that implements both IExtendedLicencingClient and ILicencingClient. GetLicenceKey goes
 * through the extended interface directly. The ILicencingClient members are reached by casting the
 * wrapped reference to that interface at each call. Results and out values are passed back as the
 * wrapped client produces them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BELREREX.Licencing.Definitions;
using BELREREX.ExLicencing.Definitions;

namespace RemotingProxies;

public class LicencingClientProxy : System.MarshalByRefObject,
    IExtendedLicencingClient, ILicencingClient
{
    private readonly IExtendedLicencingClient licencingClient;

    public LicencingClientProxy(IExtendedLicencingClient reference)
    {
        licencingClient = reference;
    }

    public int GetLicenceKey(out byte[] licenceKey)
    {
        return licencingClient.GetLicenceKey(out licenceKey);
    }

    public int GetLicenseInfoControl(out UserControl control)
    {
        control = null;

        return 0;
    }

    public int GetExportData(byte[] request, out byte[] exportData)
    {
        // The cast picks the ILicencingClient implementation even if the wrapped type implements
        // it explicitly. It throws InvalidCastException if the wrapped object does not implement
        // that interface.
        return ((ILicencingClient)licencingClient).GetExportData(request, out exportData);
    }

    public int GetImportReference(out byte[] reference)
    {
        return ((ILicencingClient)licencingClient).GetImportReference(out reference);
    }

    public string GetLastError()
    {
        return ((ILicencingClient)licencingClient).GetLastError();
    }

    public int GetLicenceInfo(out int code, out string text)
    {
        return ((ILicencingClient)licencingClient).GetLicenceInfo(out code, out text);
    }

    public int GetLocalData(out byte[] data)
    {
        return ((ILicencingClient)licencingClient).GetLocalData(out data);
    }

    public int GetLocalInfo(out string first, out string second)
    {
        return ((ILicencingClient)licencingClient).GetLocalInfo(out first, out second);
    }

    /// <summary>
    /// The only forwarded member with no result; both strings come back solely through the out
    /// parameters.
    /// </summary>
    public void GetProductInfo(out string first, out string second)
    {
        ((ILicencingClient)licencingClient).GetProductInfo(out first, out second);
    }

    public int GetReference(out byte[] reference)
    {
        return ((ILicencingClient)licencingClient).GetReference(out reference);
    }

    public int Import(byte[] data)
    {
        return ((ILicencingClient)licencingClient).Import(data);
    }

    public int InitLibrary()
    {
        return ((ILicencingClient)licencingClient).InitLibrary();
    }

    public int ReleaseLibrary()
    {
        return ((ILicencingClient)licencingClient).ReleaseLibrary();
    }

    public int Remove()
    {
        return ((ILicencingClient)licencingClient).Remove();
    }

    public int SetLicence(byte[] licence)
    {
        return ((ILicencingClient)licencingClient).SetLicence(licence);
    }

    /// <summary>
    /// The flag goes in and the data comes out just as the wrapped Terminate handles them.
    /// </summary>
    public int Terminate(bool flag, out byte[] data)
    {
        return ((ILicencingClient)licencingClient).Terminate(flag, out data);
    }
}
