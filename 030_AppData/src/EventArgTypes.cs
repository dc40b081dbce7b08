/*
 * Two EventArgs subclasses carry event data: one an integer index with a boolean, the other an
 * integer step with a double value and X and Y doubles. Each keeps its data in private fields
 * behind public setters, so handlers can rewrite it after construction.
 */
using System;
using System.Diagnostics;

namespace App.Data
{
    public class StateChangedArgs : EventArgs
    {
        /// <summary>
        /// Hidden from debugger views because Index shows the same value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int index;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool value;

        public StateChangedArgs(int index, bool value)
        {
            // Goes through the setters, which store values without any checks.
            Index = index;
            Value = value;
        }

        public int Index
        {
            get { return this.index; }
            set { this.index = value; }
        }

        public bool Value
        {
            get { return this.value; }
            // Here this.value is the field and the bare value is the setter argument.
            set { this.value = value; }
        }
    }

    public class MoveEventArgs : EventArgs
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int step;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double value;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double x;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double y;

        public MoveEventArgs(int step, double value, double x, double y)
        {
            Step = step;
            Value = value;
            X = x;
            Y = y;
        }

        public int Step
        {
            get { return this.step; }
            set { this.step = value; }
        }

        public double Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        public double X
        {
            get { return this.x; }
            set { this.x = value; }
        }

        public double Y
        {
            get { return this.y; }
            set { this.y = value; }
        }
    }
}
