/*
 * Sets a Windows Forms owner window or releases it.
 */
namespace Licensing
{
    internal interface IWindowOwner
    {
        void SetOwner(System.Windows.Forms.IWin32Window owner);
        void ReleaseOwner();
    }
}
