using BRASATRA.ObjectModel.Interfaces;

namespace Licensing
{
    /// <summary>
    /// An object with a width and a height.
    /// </summary>
    internal class SizedObject : Agents.DataObject
    {
        #region members

        /// <summary>backing field for <see cref="Height"/></summary>
        private double height = 0.0;

        /// <summary>backing field for <see cref="Width"/></summary>
        private double width = 0.0;

        #endregion

        #region constructors

        /// <summary>
        /// constructor
        /// </summary>
		public SizedObject()
            : base(DataObjectType.StandardObject)
        { }

        #endregion

        #region properties

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        public double Width
        {
            // Starts at 0 and accepts any value, including negative values and NaN.
            get { return this.width; }
            set { this.width = value; }
        }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>The height.</value>        
        public double Height
        {
            get { return this.height; }
            // No validation and no change notification on assignment.
            set { this.height = value; }
        }

        #endregion
    }
}
