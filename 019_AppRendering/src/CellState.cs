/*
 * Plain mutable record whose properties store and return values without checks or change
 * notifications. The constructor is internal, so only code in the same assembly can create one.
 */
namespace s4dtd {
using System;
using System.Collections.Generic;
using S4.Core;
using s4dtg;

/// <summary>
/// Mutable per-cell record of the input gesture in progress: the selected depths, snapping, the
/// current action, the node and target being edited, and the world and screen pointer positions.
/// </summary>
public class CellState
{
    #region Attributes
    private SortedSet<int>                      buttons;
    private Boolean                             isIdle;
    private EventClickMouseButton               currentAction;
    private IGridNode                           node;
    private ICellBehavior                       target;
    private Point2D                             startPoint;
    private Point2D                             currentPoint;
    private Boolean                             isActive;
    #endregion

    #region Constructor
    /// <summary>
    /// Initial state: an empty depth set, snapping on, action None, no node or target, pointer
    /// inactive, and both positions at (-1E100, -1E100).
    /// </summary>
    internal CellState()
    {
        // SortedSet keeps the depths unique and in order, so selecting the same depth twice is
        // recorded once.
        SelectedIds = new SortedSet<int>();
        SnapEnabled = true;
        CurrentAction = EventClickMouseButton.None;
        WorldPosition = new Point2D(-1E100, -1E100);
        ScreenPosition = new Point2D(-1E100, -1E100);
        PointerActive = false;
    }
    #endregion

    #region Properties
    /// <summary>
    /// The setter is private and only the constructor assigns it, so the set instance never
    /// changes. Callers alter the selection by editing this set in place.
    /// </summary>
    public SortedSet<int> SelectedIds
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
    /// <summary>
    /// Starts true. It is backed by the field isIdle.
    /// </summary>
    public Boolean SnapEnabled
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

    public EventClickMouseButton CurrentAction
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

    public IGridNode CurrentNode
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

    public ICellBehavior CurrentTarget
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

    /// <summary>
    /// WorldPosition and ScreenPosition are separate fields, and setting one never updates the
    /// other. Keeping them related is left to the caller.
    /// </summary>
    public Point2D WorldPosition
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

    public Point2D ScreenPosition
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

    public Boolean PointerActive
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
