namespace App.Rendering {
using System;
using System.Collections.Generic;

using Math2;

using Model;

/// <summary>
/// Mutable per-cell record of the input gesture in progress: pressed buttons, the current action,
/// the node and target being edited, and the start and current pointer positions.
/// </summary>
public class CellState
{
    #region Attributes
    private SortedSet<int>                      buttons;
    private Boolean                             isIdle;
    private InputAction                         currentAction;
    private IEditNode                           node;
    private IEditTarget                         target;
    private Vector                              startPoint;
    private Vector                              currentPoint;
    private Boolean                             isActive;
    #endregion

    #region Constructor
    internal CellState()
    {
        // SortedSet keeps button ids unique and in order, so pressing the same button twice is
        // recorded once.
        Buttons = new SortedSet<int>();
        IsIdle = true;
        CurrentAction = InputAction.None;
        // Far-off coordinates act as "no position yet", so no real pointer location is mistaken
        // for a start point.
        StartPoint = new Vector(-1E100, -1E100);
        CurrentPoint = new Vector(-1E100, -1E100);
        IsActive = false;
    }
    #endregion

    #region Properties
    public SortedSet<int> Buttons
    {
        get
        {
            return buttons;
        }
        private set
        {
            buttons = value;
        }
    }
    #endregion
    #region Properties
    public Boolean IsIdle
    {
        get
        {
            return isIdle;
        }
        set
        {
            isIdle = value;
        }
    }
    #endregion

    public InputAction CurrentAction
    {
        get
        {
            return currentAction;
        }
        set
        {
            currentAction = value;
        }
    }

    public IEditNode Node
    {
        get
        {
            return node;
        }
        set
        {
            node = value;
        }
    }

    public IEditTarget Target
    {
        get
        {
            return target;
        }
        set
        {
            target = value;
        }
    }

    public Vector StartPoint
    {
        get
        {
            return startPoint;
        }
        set
        {
            startPoint = value;
        }
    }

    public Vector CurrentPoint
    {
        get
        {
            return currentPoint;
        }
        set
        {
            currentPoint = value;
        }
    }

    public Boolean IsActive
    {
        get
        {
            return isActive;
        }
        set
        {
            isActive = value;
        }
    }
}
}
