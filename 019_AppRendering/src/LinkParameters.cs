/*
 * Holds four settable state references for IStateSet: move, scale, select and hover. None is
 * assigned at construction, so each holds its type's default until set.
 */
namespace s4dtd {

internal class LinkParameters : IStateSet
{
    private EditState moveState;
    /// <summary>
    /// The scale slot has its own type, ScaleState, unlike the three EditState slots.
    /// </summary>
    private ScaleState scaleState;
    private EditState selectState;
    private EditState hoverState;

    public EditState MoveState
    {
        get
        {
            return moveState;
        }
        set
        {
            moveState = value;
        }
    }
    public ScaleState ScaleState
    {
        get
        {
            return scaleState;
        }
        set
        {
            scaleState = value;
        }
    }
    public EditState SelectState
    {
        get
        {
            return selectState;
        }
        set
        {
            selectState = value;
        }
    }
    public EditState HoverState
    {
        get
        {
            return hoverState;
        }
        set
        {
            hoverState = value;
        }
    }
}
}
