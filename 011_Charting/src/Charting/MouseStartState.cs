using System;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace Charting
{
    /// <summary>
    /// Eventargs for MouseDown - Events in DrawArea
    /// </summary>
    public class MouseStartState
    {
        /// <summary>Clicked DrawObject, can be set, event is not canceled when set</summary>

        public ChartMouseButtonState Host;            

        /// <summary>Mouse Information a.k.a MouseArgs</summary>

        public MouseEventArgs MouseArgs;   

        /// <summary>Set when DrawObject or Tool has taken the event
        ///<para>further handling is canceled</para></summary>
        public Boolean IsDragging;

        #region Konstruktor
        /// <summary>
        /// Konstruktor, used by DrawArea itself for MouseDown - Event
        /// </summary>
        /// <param name="host">currently selected Draw Object</param>
        /// <param name="mouseArgs">Mouse movement, Position and Buttons clicked</param>

        public MouseStartState(ChartMouseButtonState host, MouseEventArgs mouseArgs)
        {
            Host = host;
            MouseArgs = mouseArgs;
            // Starts as not taken; a handler sets it to stop the event from passing further.
            IsDragging = false;
        }
        #endregion
    }

    /// <summary>
    /// EventArgs for MouseMove - Events in DrawArea.
    /// </summary>
    /// <remarks>ToolGripTracker.MouseMove uses this EventArgs for Mouseoperations on DrawObjects
    /// <para>Methods and Eventargs can refer to this class to detect, what is under the mouse and what buttons are pressed</para>
    /// <para>you may set the DrawObject or reject the event by setting OperationChosen to true.</para>
    /// <para>if OperationChosen is true then it will not be passed to the next in Tool - stack and not to the DrawObject</para></remarks>

    public class TransformedMouseState
    {

        #region Felddefinitionen
        /// <summary>Field for DrawObject the mousecursor touches</summary>
        public ChartMouseButtonState Host;
        /// <summary>Field for Mouse Information</summary>
        public MouseEventArgs MouseArgs;
        /// <summary>Field for Transformationmatrix</summary>
        public Matrix Transform;
        /// <summary>Field for inverse Transformationmatrix</summary>
        public Matrix InverseTransform;
        /// <summary>Field for actual position of mouse</summary>
        public PointF LocalPoint;
        /// <summary>Field, determines if the event is taken/rejected by a DrawObject</summary>
        public Boolean OperationChosen;
        #endregion

        #region Konstruktor
        /// <summary>
        /// Constructor. used only inside DrawTool#MouseMove
        /// </summary>
        /// <param name="host">DrawObject the cursor touches or null for no DrawObject</param>
        /// <param name="mouseArgs">Mouse movement, Position and Buttons clicked</param>
        /// <param name="transform">Transformation Matrix</param>
        public TransformedMouseState(ChartMouseButtonState host, MouseEventArgs mouseArgs, Matrix transform)
        {
            Host = host;
            MouseArgs = mouseArgs;
            Transform = transform;
            // The inverse is built on a clone because Matrix.Invert changes the matrix in place;
            // inverting the caller's transform directly would flip the matrix the caller keeps
            // using.
            InverseTransform = transform.Clone();
            // Invert throws if the transform is not invertible, for example a zoom factor of zero,
            // so the caller must pass a matrix with a non-zero determinant.
            InverseTransform.Invert();

            // TransformPoints works on arrays only, so the single mouse position is wrapped in a
            // one-element array and read back after the call.
            PointF[] vPoint = new PointF[1];
            vPoint[0] = new PointF(mouseArgs.X, mouseArgs.Y);
            // The mouse position arrives in device pixels; applying the inverse of the zoom/scroll
            // matrix maps it into drawing coordinates. With a zoom of 2 and no scroll, a click at
            // (100, 40) gives LocalPoint (50, 20).
            InverseTransform.TransformPoints(vPoint);			//DeviceToGdi - Koordinates
            LocalPoint = vPoint[0];						//Mouseposition in GdiSpace
            // Starts as not taken, so the first tool or object that sets it stops further handling
            // of this move.
            OperationChosen = false;
        }
        #endregion
    }

    /// <summary>
    /// Eventargs for Paint - Events in DrawArea.
    /// </summary>
    public class PaintRequest
    {
        /// <summary>PaintEventArgs</summary>
        public PaintEventArgs Args;

        /// <summary>Flag indicating whether to repaint</summary>
        public bool ForceRedraw;

        #region Konstruktor
        /// <summary>
        /// Konstruktor, used by DrawArea itself for Paint - Event
        /// </summary>
        /// <param name="args">PaintEventArgs with Graphics and Rectangle</param>
        /// <param name="forceRedraw">Flag indicating whether to repaint</param>

        public PaintRequest(PaintEventArgs args, bool forceRedraw)
        {
            Args = args;
            ForceRedraw = forceRedraw;
        }
        #endregion
    }

    /// <summary>
    /// Eventargs for MouseHover - Events and other class.
    /// </summary>
    public class MouseCursorState
    {
        /// <summary>MouseEventArgs with Buttons and Mouseposition</summary>

        public MouseEventArgs MouseArgs;

        /// <summary>Mouse Cursor</summary>

        public Cursor Cursor;

        /// <summary>Transformation Matrix to allow ScrollPos and ZoomFactor</summary>
        public Matrix Transform;

        ///<summary>Transformed X,Y Mouse Position</summary>
        public PointF LocalPoint;

        /// <summary>
        /// Constructor, used by DrawArea itself for MouseHover - Event in DrawArea
        /// </summary>
        /// <param name="mouseArgs">MouseEventArgs with Buttons and Mouseposition</param>
        /// <param name="transform">Scaling Matrix</param>
        public MouseCursorState(MouseEventArgs mouseArgs, Matrix transform)
        {
            MouseArgs = mouseArgs;
            Transform = transform;
            // A clone again, so inverting does not change the matrix stored in Transform.
            Matrix vInvTransform = transform.Clone();
            vInvTransform.Invert();

            PointF[] vPoint = new PointF[1];
            vPoint[0] = new PointF(mouseArgs.X, mouseArgs.Y);
            vInvTransform.TransformPoints(vPoint);
            vInvTransform.Dispose();
            LocalPoint = vPoint[0];
            // Left null so a hover handler can choose a cursor; null means no handler picked one.
            Cursor = null;
        }
    }

    /// <summary>
    /// Eventargs for Animator Events
    /// </summary>
    internal class GestureSegment
    {
        public PointF Start;
        public PointF End;

        /// <summary>
        /// Length and Offset are counted in ticks, not milliseconds.
        /// </summary>
        public float Length;			// 		Maximum ticks in the next animation
        public float Offset;			// 		ticks in the current animation

        public bool IsReversed;

        #region Constructor
        /// <summary>
        /// Constructor, called by InitAnimator
        /// </summary>
        /// <param name="start">the Start Point</param>
        /// <param name="end">The Destination Point</param>
        /// <param name="isReversed">Direction of the segment</param>
        /// <param name="length">The Number of Ticks for the destin. Animation</param>
        /// <param name="offset">The This Ticks in the actual Destin. Animation</param>
        public GestureSegment(PointF start, PointF end, bool isReversed, float length, float offset)
        {
            Start = start;
            End = end;
            IsReversed = isReversed;
            Offset = offset;
            Length = length;
        }
        #endregion
    }
}
