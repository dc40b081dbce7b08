/*
 * Connects a box's input choices to one string store. InputSelector wraps each input configuration
 * in a view and starts from the one whose Path equals the store's Value. A new selection writes
 * its Path back to the store, picks the first filter on each of its nodes, and raises
 * SelectionChanged. InputChannel2 wraps an input's filters and writes the chosen filter's
 * description to the store at its signal index, then raises Modified.
 */
namespace Licensing
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using s4sogll;

    using global::Geometry;

    /// <summary>
    /// Exactly one configuration must match the stored value when constructed.
    /// </summary>
    internal class InputSelector : ISelectionTracker
    {
        private readonly IStringStore speaker;
        private INamedGroup selected;
        private IEnumerable<INamedGroup> items;

        public InputSelector(s4sogll.TimedSample box, IStringStore speaker)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(box, "box");
            Validation.ArgumentGuard.ThrowIfNullNamed(speaker, "speaker");

            this.speaker = speaker;

            // Views are built once into an array, so Contains and Single later compare the same
            // instances.
            Items = box.Definition.InputConfigurations.Values.Select(CreateInputConfiguration).ToArray();
            // Single throws when no configuration, or more than one, has a Path equal to the
            // stored value. The cast holds because every item comes from CreateInputConfiguration.
            selected = Items.Cast<InputConfigView>().Single(IsSelected);
        }

        #region Implementation of ISelectionTracker

        /// <inheritdoc />
        public IEnumerable<INamedGroup> Items
        {
            get { return items; }
            private set { items = value; }
        }

        /// <inheritdoc />
        public INamedGroup Selected
        {
            get { return selected; }
            // The same value is ignored and an unknown one throws. Otherwise the path is stored,
            // default filters are chosen, and only then is SelectionChanged raised.
            set
            {
                if (selected == value)
                {
                    return;
                }

                if (!Items.Contains(value))
                {
                    throw new System.ArgumentException("Unknown input configuration. SelectedInputConfiguration can only be one of the AvailableInputConfigurations.");
                }

                selected = value;
                speaker.Value = selected.Path;
                SelectDefaultFilters();
                EventRunner.EventRaiser.Raise(SelectionChanged, selected);
            }
        }

        /// <inheritdoc />
        public event Action<INamedGroup> SelectionChanged;

        #endregion

        /// <summary>
        /// A node without children is skipped, and every other node gets its first child.
        /// </summary>
        private void SelectDefaultFilters()
        {
            if (!selected.Nodes.Any())
            {
                return;
            }

            foreach (var node in selected.Nodes)
            {
                SelectFirstFilter(node);
            }
        }

        private static void SelectFirstFilter(IGroupNode node)
        {
            if (!node.Children.Any())
            {
                return;
            }

            // The assignment goes through the node's own setter. For an InputChannel2 node that
            // writes the filter's description to the store and raises Modified.
            node.Parent = node.Children.First();
        }

        private InputConfigView CreateInputConfiguration(s4sogll.InputConfiguration configuration)
        {
            // The view is marked selected when the configuration's Path equals the speaker value,
            // as IsSelected also compares Path.
            return new InputConfigView(configuration, speaker, configuration.Path == speaker.Value);
        }

        /// <summary>
        /// Determines whether an input configuration is the selected input configuration.
        /// </summary>
        /// <param name="configuration">
        /// The input configuration.
        /// </param>
        /// <returns>
        /// True if the input configuration is the selected input configuration.
        /// </returns>
        private bool IsSelected(InputConfigView configuration)
        {
            // Ordinal string equality on the configuration's Path.
            return configuration.Path == speaker.Value;
        }
    }

    internal class InputChannel2 : IGroupNode
    {
        private readonly s4sogll.InputDefinition inputDefinition;
        private readonly IStringStore speaker;
        /// <summary>
        /// Slot in the string store where this input's chosen filter description is read and
        /// written.
        /// </summary>
        private readonly int signalIndex;
        private ILabelled selectedFilter;
        private IEnumerable<ILabelled> availableFilters;

        public InputChannel2(s4sogll.InputDefinition inputDefinition, IStringStore speaker, int signalIndex, bool isSelected)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(inputDefinition, "inputDefinition");
            Validation.ArgumentGuard.ThrowIfNullNamed(speaker, "speaker");

            this.inputDefinition = inputDefinition;
            this.speaker = speaker;
            this.signalIndex = signalIndex;

            // Filter views are built eagerly into an array, so later Contains and Single checks
            // see the same instances.
            Children = this.inputDefinition.Filters.Values.Select(filter => new FilterDefinitionView(filter)).ToArray();

            // Only an input in the selected configuration restores its saved filter; all others
            // start with no selection.
            if (!isSelected)
            {
                return;
            }

            if (!Children.Any())
            {
                return;
            }

            var filterName = this.speaker.GetString(this.signalIndex);
            // Single throws unless exactly one filter's Description equals the stored string at
            // this index.
            selectedFilter = Children.Single(filter => filter.Description == filterName);
        }

        #region Implementation of IGroupNode

        /// <inheritdoc />
        public string Name => inputDefinition.Name;

        /// <inheritdoc />
        public IEnumerable<ILabelled> Children
        {
            get { return availableFilters; }
            private set { availableFilters = value; }
        }

        /// <inheritdoc />
        public ILabelled Parent
        {
            get { return selectedFilter; }
            // Setting the current value does nothing. A value outside Children, including null
            // when a filter is selected, throws. Otherwise the description is stored at
            // signalIndex before Modified is raised.
            set
            {
                if (selectedFilter == value)
                {
                    return;
                }

                if (!Children.Contains(value))
                {
                    throw new System.ArgumentException("Unknown filter. SelectedFilter can only be one of the AvailableFilters.");
                }

                selectedFilter = value;
                speaker.SetString(signalIndex, selectedFilter.Description);
                EventRunner.EventRaiser.Raise(Modified);
            }
        }

        /// <inheritdoc />
        public event Action Modified;

        #endregion
    }
}
