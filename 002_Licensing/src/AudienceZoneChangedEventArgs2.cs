// <summary>
// Class for notifying changes in the AudienceZone model.
// </summary>
namespace Licensing
{
    using BRASATRA.Focus.Model;

    /// <summary>
    /// Class containing <see cref="AudienceZone" /> change data.
    /// </summary>
    internal class AudienceZoneChangedEventArgs2
    {
        private object source;
        private BRASATRA.Focus.Model.AudienceZoneChangedTypes changeTypes;
        private BRASATRA.Focus.Model.ProjectChangedStage stage;

        /// <summary>
        /// Initializes a new instance of the <see cref="AudienceZoneChangedEventArgs2" /> class.
        /// </summary>
        public AudienceZoneChangedEventArgs2(object source, AudienceZoneChangedTypes changeTypes, ProjectChangedStage stage)
        {
            // Values are set only through this constructor, so an instance keeps the same source,
            // change types and stage for its whole life.
            this.Source = source;
            this.ChangeTypes = changeTypes;
            this.Stage = stage;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // The change types and stage print as their enum names, and a null source prints as an
            // empty string.
            return "AudienceZoneChangedEventArgs(" + Source + ", " + ChangeTypes + ", " + Stage + ")";
        }

        /// <summary>
        /// Gets the source of the change.
        /// </summary>
        /// <value> The source of the change. </value>
        public object Source
        {
            get { return source; }
            private set { source = value; }
        }

        /// <summary>
        /// Gets the changed types.
        /// </summary>
        /// <value> The changed types. </value>
        public AudienceZoneChangedTypes ChangeTypes
        {
            get { return changeTypes; }
            private set { changeTypes = value; }
        }

        /// <summary>
        /// Gets the stage.
        /// </summary>
        /// <value> The stage. </value>
        public ProjectChangedStage Stage
        {
            get { return stage; }
            private set { stage = value; }
        }
    }
}
