namespace s4dtd {
using S4.Core;

/// <summary>
/// Labelled button entry (one input a target answers to) with its own id. It starts disabled and stays so until IsEnabled is
/// set.
/// </summary>
public class ActionButton
{
    private readonly ObjectId id;
    private readonly string label;
    private readonly ActionKind buttonAction;
    private bool isEnabled;

    public ActionButton(string label, ActionKind buttonAction)
    {
        // Every instance creates a fresh id, so two annotations never share an Id even when
        // their labels match.
        id = new ObjectId();
        this.label = label;
        this.buttonAction = buttonAction;
        this.isEnabled = false;
    }

    public ObjectId Id
    {
        get
        {
            return id;
        }
    }

    public string Name
    {
        get
        {
            return label;
        }
    }

    public ActionKind Kind
    {
        get
        {
            return buttonAction;
        }
    }

    /// <summary>
    ///     Indicates whether this annotation is enabled.
    /// </summary>
    public bool IsEnabled
    {
        get
        {
            return isEnabled;
        }
        set
        {
            isEnabled = value;
        }
    }
}
}
