/*
 * Exposes one timed sample as a frame entry whose selectable entries are the sample's splay
 * angles. The constructor subscribes to the store's sample collection and to the sample itself,
 * then copies the sample's position and orientation into a center object. Later sample changes
 * update that center in place without raising Changed. Only a splay-angle property change on this
 * same sample raises Changed. Selecting an index writes a new sample to the store and notifies the
 * sound source.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BRASATRA.Focus.Model;
namespace Licensing
{
    internal class HandleBinding : IFrameEntry
    {
        #region Fields

        /// <summary>
        /// Readonly and updated in place, so a reference obtained from Center keeps reflecting
        /// later position and orientation changes.
        /// </summary>
        private readonly Paths.PositionOrientation2 _center = new Paths.PositionOrientation2();
        private readonly s4ob.ObjectExtent _store;
        private readonly s4sogll.TimedSample _sample;
        private readonly IFrameSource _parent;
        private readonly ISoundSourceItem _source;
        private readonly s4ob.ObservableStore<s4sogll.TimedSample> _observer;
        private Action _changed;

        #endregion

        #region Constructors

        public HandleBinding(s4ob.ObjectExtent store, s4sogll.TimedSample sample, IFrameSource parent, ISoundSourceItem source)
        {
            _parent = parent;
            _source = source;
            _store = store;
            _sample = sample;
            _observer = _store.GetCollection<s4sogll.TimedSample>();
            _observer.GetItems();
            _observer.ItemsChanged += OnPropertiesChanged;
            _sample.Changed += OnSampleChanged;
            UpdatePosition();
            UpdateOrientation();
        }

        #endregion

        #region Interface Implementations

        #region IFrameEntry - Main

        public Paths.IScene Center => _center;
        public EventRunner.Point3D Size => new EventRunner.Point3D(0, 1, 0);

        public event Action Changed
        {
            add => _changed += value;
            remove => _changed -= value;
        }

        #endregion

        #region IFrameEntry - Methods

        /// <summary>
        /// The sign depends on the source: a looping source keeps each angle and any other negates
        /// it. For example, ("A", 0.5) becomes ("A", -0.5) for a non-looping source.
        /// </summary>
        public IEnumerable<Tuple<string, double>> Samples { get { var factor = _source.IsLooping ? 1.0 : -1.0; return _sample.SplayAngles.Select(entry => new Tuple<string, double>(entry.Item1, factor*entry.Item2)); } }
        /// <summary>
        /// Setting the current index is a no-op, which prevents a redundant store write and project
        /// notification; otherwise value must be a valid index into SplayAngles.
        /// </summary>
        public int Index { get { return _sample.SplayAngles.ToList().IndexOf(_sample.SelectedSplayAngle); } set { if (Index == value) { return; } _store.Apply(_sample.WithSplayAngle(_sample.SplayAngles.ToList()[value])); _source.Reset(); _source.OnProjectChanged(this, Option.ConfigurationChanged, ProjectChangedStage.MouseMove); } }
        /// <summary>
        /// Index is -1 when the selected splay angle is not in SplayAngles, so Scale then returns 0
        /// and Caption returns an empty string instead of indexing out of range.
        /// </summary>
        public double Scale { get { if (Index < 0 || Index >= Samples.Count()) { return 0; } return Samples.ToArray()[Index].Item2; } }
        public string Caption { get { if (Index < 0 || Index >= Samples.Count()) { return ""; } return Samples.ToArray()[Index].Item1; } }
        public IFrameSource Parent => _parent;
        /// <summary>
        /// Uses the FromGUI stage, whereas the Index setter reports MouseMove.
        /// </summary>
        public void Reset() { _source.OnProjectChanged(this, Option.ConfigurationChanged, ProjectChangedStage.FromGUI); }

        #endregion

        #endregion

        #region Other Methods

        /// <summary>
        /// Only bolg and bolh are handled; any other change kind leaves the center untouched.
        /// </summary>
        private void OnSampleChanged(s4sogll.SampleChange change) { switch (change) { case s4sogll.SampleChange.bolg: UpdatePosition(); break; case s4sogll.SampleChange.bolh: UpdateOrientation(); break; } }
        /// <summary>
        /// Matches by reference against this instance's sample, so splay-angle changes on other
        /// samples in the same collection are ignored.
        /// </summary>
        private bool IsSplayAngleChange(Tuple<s4sogll.TimedSample, PropertyChangedEventArgs> change) { return change.Item2.PropertyName == "SplayAngleRad" && change.Item1 == _sample; }
        private void UpdatePosition() { _center.Position.CopyFrom(new Paths.Translation(_sample.Position.ToRotatedVector())); }
        private void UpdateOrientation() { _center.Orientation.Assign(_sample.Orientation.ToFrame().RotateFrameCcw()); }
        private void RaiseChanged() { _changed?.Invoke(); }

        private void OnPropertiesChanged(IEnumerable<Tuple<s4sogll.TimedSample, PropertyChangedEventArgs>> changes)
        {
            // One Changed is raised per batch, however many matching entries the batch holds.
            if (changes.Any(IsSplayAngleChange)) { RaiseChanged(); }
        }

        #endregion
    }
}
