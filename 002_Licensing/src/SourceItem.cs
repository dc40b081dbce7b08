/*
 * Adapts a timed sample to a frame source whose body follows the sample's position and orientation
 * and whose cells come from its definition's outline. The constructor sets the body and visibility
 * before subscribing to sample changes. After that, each change kind updates only its own part and
 * reports through StateChanged with a severity.
 */
using System;
using System.Collections.Generic;
namespace Licensing
{
    internal class SourceItem : IFrameSource, ITaggable
    {
        private readonly s4sogll.TimedSample _sample;
        /// <summary>
        /// When true, visibility is never read from the definition, so IsVisible stays false and no
        /// High notification is raised.
        /// </summary>
        private readonly bool _keepVisibility;
        private IFrameEntry _owner;
        private ItemCollector _collector;
        private bool _isVisible;
        private Action<Severity2> _stateChanged;
        private Action _refreshed;
        private readonly Paths.PositionOrientation2 _body = new Paths.PositionOrientation2();

        public SourceItem(s4sogll.TimedSample sample, bool keepVisibility)
        {
            _keepVisibility = keepVisibility;
            _sample = sample;
            _collector = new ItemCollector(_sample.Definition.Outline);
            UpdateOrientation();
            UpdatePosition();
            // No handler can be attached yet, so a visibility change found here is stored without
            // being reported.
            UpdateVisibility();
            _sample.Changed += OnSampleChanged;
        }

        public Paths.IScene Body => _body;
        public ICollection<Paths.Body> Cells => _collector.Items;
        public EventRunner.Point3D Origin => _sample.Definition.Origin.ToRotatedVector();
        public EventRunner.Point3D Extent => new EventRunner.Point3D(1, 0, 0);
        public bool IsVisible => _isVisible;

        public event Action<Severity2> StateChanged
        {
            add => _stateChanged += value;
            remove => _stateChanged -= value;
        }

        public IFrameEntry Owner { get { return _owner; } set { _owner = value; EventRunner.EventRaiser.Raise(_refreshed); } }
        public string Name => _sample.Definition.Name;
        public string Description => _sample.Definition.Description;

        public event Action Refreshed
        {
            add => _refreshed += value;
            remove => _refreshed -= value;
        }

        private void UpdateVisibility()
        {
            if (_keepVisibility) { return; }
            // High is raised only when the definition's visibility differs from the cached value.
            if (_sample.Definition.IsVisible != _isVisible) { _isVisible = _sample.Definition.IsVisible; RaiseStateChanged(Severity2.High); }
        }

        private void UpdatePosition() { _body.Position.CopyFrom(new Paths.Translation(_sample.Position.ToRotatedVector())); }
        private void UpdateOrientation() { _body.Orientation.Assign(_sample.Orientation.ToFrame().RotateFrameCcw()); }
        /// <summary>
        /// bolj rebuilds the cells from the outline, may raise High for visibility, and then always
        /// raises Low and Medium. bolg and bolh move the body without raising anything, while boli
        /// and any other kind are ignored.
        /// </summary>
        private void OnSampleChanged(s4sogll.SampleChange change) { switch (change) { default: return; case s4sogll.SampleChange.bolj: _collector = new ItemCollector(_sample.Definition.Outline); UpdateVisibility(); RaiseStateChanged(Severity2.Low); RaiseStateChanged(Severity2.Medium); return; case s4sogll.SampleChange.bolg: UpdatePosition(); return; case s4sogll.SampleChange.bolh: UpdateOrientation(); break; case s4sogll.SampleChange.boli: break; } }
        public object Tag => _sample;

        private void RaiseStateChanged(Severity2 severity)
        {
            _stateChanged?.Invoke(severity);
        }
    }
}
