namespace Licensing
{
    using System;

    using BRASATRA.Focus.Model;

    /// <summary>
    /// A speaker.
    /// </summary>
    internal class SpeakerAdapter : IStringStore
    {
        private readonly IEditableDocument document;

        public SpeakerAdapter(IEditableDocument document)
        {
            this.document = document;
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        public string Value
        {
            get
            {
                // The value is the document's Description. Setting it also raises a project change
                // notification.
                return document.Description;
            }
            set
            {
                this.document.Description = value;
                NotifyChanged();
            }
        }

        /// <summary>
        /// Sets the filter for a signal.
        /// </summary>
        /// <param name="signalIndex">
        /// The index of the signal.
        /// </param>
        /// <param name="filterShortName">
        /// The filter short name.
        /// </param>
        public void SetString(int signalIndex, string filterShortName)
        {
            // A negative index is rejected before the tag list is used.
            if (signalIndex < 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            // Uses > rather than >=, so an index equal to Tags.Count passes this check and goes to
            // SetTag.
            if (signalIndex > document.Tags.Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            document.SetTag(signalIndex, filterShortName);
        }

        /// <summary>
        /// Gets the filter short name for a signal.
        /// </summary>
        /// <param name="signalIndex">
        /// The index of the signal
        /// </param>
        /// <returns>
        /// The filter short name.
        /// </returns>
        public string GetString(int signalIndex)
        {
            if (signalIndex < 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            // Valid indices for reading are from 0 to Tags.Count - 1.
            if (signalIndex >= document.Tags.Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            return document.Tags[signalIndex];

        }

        private void NotifyChanged()
        {
            // Reports the change as a description change at the Drag stage.
            document.OnProjectChanged(this, Option.LabelChanged, ProjectChangedStage.Drag);
        }
    }
}
