/*
 * Shows the owner's status-bar OK image, with visibility exposed as an integer flag that triggers
 * a repaint only when it actually changes.
 */
using System.Drawing;
using System.Windows.Forms;
using S4.GUI.Interfaces;


internal sealed class ImagePresenter : ImageViewBase
{
    public ImagePresenter(IImageOwner owner) { visibilityState = VisibilityState.invisible; this.owner = owner; }

    public int Visible
    {
        set
        {
            // Any nonzero value counts as visible, so setting 5 reads back as 1.
            VisibilityState newState = value == 0 ? VisibilityState.invisible : VisibilityState.visible;
            if (newState == this.visibilityState) return;

            this.visibilityState = newState;
            this.Invalidate();
        }
        get { return visibilityState == VisibilityState.invisible ? 0 : 1; }
    }

    public override Image Image { get { return owner.StatusBarOkImage; } }

    private readonly IImageOwner owner;
    private VisibilityState visibilityState;
}
