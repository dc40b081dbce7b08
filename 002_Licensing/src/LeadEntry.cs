/*
 * Adapts an array source to a frame source that has cells from its frame type definition's outline
 * but no acoustic geometry. Cells are rebuilt whenever the source reports a FrameTypeDefinition
 * property change, and that rebuild also raises StateChanged with Low severity. Name and
 * Description are read live from whatever definition is current.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
namespace Licensing
{
    internal class LeadEntry : IFrameSource, ITaggable
    {
        #region Fields

        /// <summary>
        /// Default-constructed and never updated in this class, so Body always reports its initial
        /// state.
        /// </summary>
        private readonly Paths.PositionOrientation2 _body = new Paths.PositionOrientation2();
        private readonly s4sogll.ArraySource _element;
        private ItemCollector _collector;
        private IFrameEntry _owner;
        private Action<Severity2> _stateChanged;
        private Action _refreshed;

        #endregion

        #region Constructors

        public LeadEntry(s4sogll.ArraySource element)
        {
            _element = element;
            _collector = new ItemCollector(_element.FrameTypeDefinition.Outline);
            _element.PropertyChanged += OnPropertyChanged;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e) { if (e.PropertyName == "FrameTypeDefinition") { _collector = new ItemCollector(_element.FrameTypeDefinition.Outline); RaiseStateChanged(); } }

        #endregion

        #region Interface Implementations

        #region IFrameSource - Main

        public Paths.IScene Body => _body;
        public ICollection<Paths.Body> Cells => _collector.Items;
        private void RaiseStateChanged() { _stateChanged?.Invoke(Severity2.Low); }

        #endregion


        #region IFrameSource - Details

        /// <summary>
        /// Both geometry accessors throw on every read, and IsVisible is always false.
        /// </summary>
        public EventRunner.Point3D Origin => throw new Exception("No acoustic component");
        public EventRunner.Point3D Extent => throw new Exception("No acoustic component");
        public bool IsVisible => false;

        public event Action<Severity2> StateChanged
        {
            add => _stateChanged += value;
            remove => _stateChanged -= value;
        }

        /// <summary>
        /// Refreshed is raised on every assignment, even when the same owner is assigned again.
        /// </summary>
        public IFrameEntry Owner { get { return _owner; } set { _owner = value; EventRunner.EventRaiser.Raise(_refreshed); } }
        public string Name => _element.FrameTypeDefinition.Name;
        public string Description => _element.FrameTypeDefinition.Description;

        public event Action Refreshed
        {
            add => _refreshed += value;
            remove => _refreshed -= value;
        }

        public object Tag => _element;

        #endregion

        #endregion
    }
}
