/*
 * Keeps its own copies of a set of control points and markers, together with an enabled flag, an
 * index and an order, and reports changes through DisplayChanged. Setting Index raises it with the
 * name SelectedAxisLimitIndex, and setting Order raises it with SelectedAxisSpaceIndex. Changing
 * IsEnabled raises nothing.
 */
using s4gvg;
using s4lo;
using Signals;
using System.Runtime.CompilerServices;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Equalizer.Model
{
    public class AxisSelectionViewModel : IBandView
    {
        private readonly IList<jxlm> controlPoints;

        private readonly IList<jxln> markers;

        private bool isEnabled;

        private int index;

        private int order;

        /// <summary>
        /// Both sequences are copied into new lists, so later changes to the caller's collections
        /// are not seen here. Passing null for either throws ArgumentNullException from the List
        /// constructor.
        /// </summary>
        public AxisSelectionViewModel(IEnumerable<jxlm> controlPoints, IEnumerable<jxln> markers)
        {
            this.controlPoints = new List<jxlm>(controlPoints);
            this.markers = new List<jxln>(markers);
        }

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

        public int Index
        {
            get
            {
                return index;
            }
            // Raises DisplayChanged on every assignment, even when the value is unchanged.
            set
            {
                index = value;
                OnPropertyChanged("SelectedAxisLimitIndex");
            }
        }

        public int Order
        {
            get
            {
                return order;
            }
            set
            {
                order = value;
                OnPropertyChanged("SelectedAxisSpaceIndex");
            }
        }

        public IEnumerable<jxlm> ControlPoints
        {
            get
            {
                return controlPoints;
            }
        }

        public IEnumerable<jxln> Markers
        {
            get
            {
                return markers;
            }
        }

        /// <summary>
        /// Handlers added or removed here go to the private event that OnPropertyChanged raises.
        /// </summary>
        public event PropertyChangedEventHandler DisplayChanged
        {
            add
            {
                DisplayChangedInternal += value;
            }
            remove
            {
                DisplayChangedInternal -= value;
            }
        }

        private event PropertyChangedEventHandler DisplayChangedInternal;

        private void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave it null.
            PropertyChangedEventHandler propertyChangedEventHandler = DisplayChangedInternal;
            if ((object)propertyChangedEventHandler != null)
            {
                propertyChangedEventHandler.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
