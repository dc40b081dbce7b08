namespace Licensing
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BRASATRA.Plugin.LineArrayMechanics;

    /// <summary>
    /// IElement implementation for the element container (line array elements Inc. the Arraydata)
    /// </summary>
    internal class LineArrayElement : IElement, IDisposable
    {
        /// <summary>
        /// Flag whether the angle is taken with a positive sign
        /// </summary>
        private readonly bool positiveAngleSign;

        /// <summary>
        /// Represents an element with LS and Arraydata
        /// </summary>
        private readonly IFrameEntry frameEntry;

        /// <summary>
        /// The ID of the type
        /// </summary>
        private readonly string typeId;

        /// <summary>
        /// The label of the type
        /// </summary>
        private readonly string label;

        /// <summary>
        /// Flag whether the element has an attached LS cabinet and Arraydata
        /// </summary>
        private readonly bool hasAcousticSource;

        /// <summary>
        /// The angle between this element and the next one
        /// </summary>
        private Angle angleToNextElement;

        internal LineArrayElement(IFrameSource source, bool positiveAngleSign)
        {
            this.positiveAngleSign = positiveAngleSign;
            this.hasAcousticSource = source.IsVisible;
            this.label = source.Name;
            this.typeId = source.Description;

            // The owner entry supplies the angle; without one, the angle is zero with an empty
            // caption.
            this.frameEntry = source.Owner;

            if (this.frameEntry != null)
            {
                // The handler is attached here and detached in Dispose, so the collection must
                // dispose elements it drops.
                this.frameEntry.Changed += UpdateAngle;
            }

            this.UpdateAngle();
        }

        public void Dispose()
        {
            if (this.frameEntry != null)
            {
                this.frameEntry.Changed -= UpdateAngle;
            }
        }

        public string TypeId
        {
            get
            {
                return this.typeId;
            }
        }

        public string Label
        {
            get
            {
                return this.label;
            }
        }

        public bool HasAcousticSource
        {
            get
            {
                return this.hasAcousticSource;
            }
        }

        public Angle AngleToNextElement
        {
            get
            {
                return this.angleToNextElement;
            }

            private set
            {
                this.angleToNextElement = value;
            }
        }

        /// <summary>
        /// Raised when the angle to the next element changes.
        /// </summary>
        public event Action AngleChanged;

        /// <summary>
        /// create a S4.Plugin.LineArrayMechanics.Angle with correct element angle and signal emitted with changed angle
        /// </summary>
        private void UpdateAngle()
        {
            // If the flag is not set, the direction is changed (the sign is inverted), because those element
            // angles are defined as the angle between gravity and the first cabinet surface. Otherwise the angle
            // would be computed with the wrong sign (it has to always be the angle between two cabinet surfaces).
            int angleSign = this.positiveAngleSign ? 1 : -1;
            // The sign is applied before the null fallback, so a missing entry gives 0 either way.
            double angleValue = this.frameEntry?.Scale * angleSign ?? 0;
            string angleDescription = this.frameEntry?.Caption ?? string.Empty;

            this.AngleToNextElement = new Angle(angleDescription, angleValue);
            // The event is raised on every update, including the first call from the constructor.
            EventRunner.EventRaiser.Raise(this.AngleChanged);
        }
    }

    /// <summary>
    /// Implements a container for IElement type objects necessary for the line array dialog
    /// </summary>
    internal class ElementCollection : IElementCollection, IEnumerable<IElement>
    {
        /// <summary>
        /// Holds the subarray info of the current subarray in the line array
        /// </summary>
        private readonly IPanelModel panel;

        /// <summary>
        /// Holds the project of the loaded arrayData, correct one containing the subarrayData
        /// </summary>
        private readonly IEditableSoundSource soundSource;

        /// <summary>
        /// Translation Container between IElement objects and underlying article config elements
        /// </summary>
        private readonly Validation.BiDictionary<IElement, IFrameSource> translations =
            new Validation.BiDictionary<IElement, IFrameSource>();

        /// <summary>
        /// List of all underlying article config elements, which relate to the IElements in
        /// the IElement collection
        /// </summary>
        private List<IFrameSource> sources = new List<IFrameSource>();

        public ElementCollection(IPanelModel panel)
        {
            this.panel = panel;
            // A tag that is not an IEditableSoundSource leaves this null, and Rebuild then throws
            // when it reads IsReadOnly.
            this.soundSource = this.panel.Tag as IEditableSoundSource;

            this.Rebuild();
        }

        private IEditableSoundSource SoundSource
        {
            get
            {
                return this.soundSource;
            }
        }

        /// <summary>
        /// Redraw request of the line array dialog
        /// </summary>
        public event Action Changed;

        public IEnumerator<IElement> GetEnumerator()
        {
            // Returns all elements, which are translated in the translation container
            return this.translations.Keys.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public IFrameSource GetSource(IElement element)
        {
            // The BiDictionary lookup is keyed by element, so an element from an earlier rebuild is no
            // longer found.
            return this.translations[element];
        }

        public int IndexOf2(IElement element)
        {
            // Returns the index of the IElement in the element collection
            return this.translations.Keys.ToList().IndexOf(element);
        }

        /// <summary>
        /// This method checks if the ELA elements were changed and INodes need explanation
        /// and added - cleared
        /// </summary>
        private void Rebuild()
        {
            // Remove any event bindings previously assigned.
            foreach (var i in this.sources)
            {
                // Handlers are removed from the old sources before they are replaced, so no source
                // keeps sending events into this collection.
                i.StateChanged -= this.OnStateChanged;
                i.Refreshed -= UpdateAndRedraw;
            }

            foreach (var i in this.translations.Keys.OfType<IDisposable>())
            {
                // Old elements are disposed so they detach from their frame entries before the map
                // is cleared.
                i.Dispose();
            }

            this.translations.Clear();

            // Retrieve the source container.
            // This holds all of the elements that have been added to the ELA dialog.
            this.sources = ElementCollection.EnumerateChain(this.panel.Frames.FirstOrDefault()).ToList();

            // Attach necessary events.
            foreach (var j in this.sources)
            {
                j.StateChanged += this.OnStateChanged;
                j.Refreshed += UpdateAndRedraw;

                // Populate translation container between ELE element lists and IElement list
                this.translations.Add(new LineArrayElement(j, this.SoundSource.IsReadOnly), j);
            }
        }

        /// <summary>
        /// Update the ELA configuration
        /// </summary>
        /// <param name="state">The changed state.</param>
        private void OnStateChanged(Severity2 state)
        {
            // Any state change rebuilds the whole element list rather than updating a single
            // element.
            UpdateAndRedraw();
        }

        /// <summary>
        /// Update both the ELA configuration and redraw the dialog
        /// </summary>
        private void UpdateAndRedraw()
        {
            // Update the ELA configuration
            this.Rebuild();

            // Redraw the dialog
            EventRunner.EventRaiser.Raise(this.Changed);
        }

        /// <summary>
        /// Method returns all subarrays currently in the line array
        /// </summary>
        /// <param name="source">The source article config element that is defining the topmost element.</param>
        /// <returns>The object containing all the article config elements.</returns>
        private static IEnumerable<IFrameSource> EnumerateChain(IFrameSource source)
        {
            // Loop through the objects.
            while (source != null)
            {
                yield return source;

                // See if there is a next element.
                source = source.Owner?.Parent;
            }
        }
    }
}
