/*
 * Passes GUI handle requests and key codes straight to a wrapped IEmbeddedGui from an object that
 * crosses remoting boundaries by reference.
 */
using System;
using System.Windows.Forms;
using BRASATRA.SoundSources.DllInterfaceTypes;

namespace RemotingProxies;

public class EmbeddedGuiProxy : System.MarshalByRefObject,
    IEmbeddedGui
{
    private readonly IEmbeddedGui embeddedGui;

    public EmbeddedGuiProxy(IEmbeddedGui reference)
    {
        embeddedGui = reference;
    }

    public nint GetGuiHandle()
    {
        return embeddedGui.GetGuiHandle();
    }

    public void SendKey(int key)
    {
        embeddedGui.SendKey(key);
    }
}
