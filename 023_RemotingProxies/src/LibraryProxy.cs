/*
 * Forwards each ILibrary call to a wrapped instance from an object marshaled by reference,
 * returning the wrapped results and out values unchanged.
 */
using BRASATRA.SoundSources;

namespace RemotingProxies;
using System.Collections.Generic;

public class LibraryProxy : System.MarshalByRefObject,
    ILibrary
{
    private readonly ILibrary library;

    public LibraryProxy(ILibrary reference)
    {
        library = reference;
    }

    public string GetDataResolution()
    {
        return library.GetDataResolution();
    }

    /// <summary>
    /// The list is returned as the wrapped library gives it; the proxy builds no list of its own.
    /// </summary>
    public List<string> GetFiles()
    {
        return library.GetFiles();
    }

    public byte[] GetInstallationData()
    {
        return library.GetInstallationData();
    }

    public string GetInstallationMessage()
    {
        return library.GetInstallationMessage();
    }

    public System.Version GetRecommendedClientVersion(
        string identifier
        )
    {
        // The identifier goes through untouched, and the version object comes back as the wrapped
        // library returned it.
        return library.GetRecommendedClientVersion(identifier);
    }

    public string GetSystemManufacturer()
    {
        return library.GetSystemManufacturer();
    }

    public string GetSystemName()
    {
        return library.GetSystemName();
    }

    public void SetFormatProvider(System.IFormatProvider formatProvider)
    {
        library.SetFormatProvider(formatProvider);
    }

    public bool SetInstallationData(
        byte[] data,
        out string message
        )
    {
        // The message out value is filled by the wrapped call and passed on together with its bool
        // result.
        return library.SetInstallationData(data, out message);
    }

    public void SetLanguage(string language)
    {
        library.SetLanguage(language);
    }
}
