namespace App.Rendering {
using Math2;

using Model;

/// <summary>
/// Labelled button entry with its own Handle. It starts disabled and stays so until IsEnabled is
/// set.
/// </summary>
public class Annotation
{
    private readonly Handle id;
    private readonly string label;
    private readonly ButtonAction buttonAction;
    private bool isEnabled;

    public Annotation(string label, ButtonAction buttonAction)
    {
        // Every instance creates a fresh Handle, so two annotations never share an Id even when
        // their labels match.
        id = new Handle();
        this.label = label;
        this.buttonAction = buttonAction;
        this.isEnabled = false;
    }

    public Handle Id
    {
        get
        {
            return id;
        }
    }

    public string Label
    {
        get
        {
            return label;
        }
    }

    public ButtonAction ButtonAction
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
