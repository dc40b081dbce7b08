using System.ComponentModel.Composition;

namespace Licensing
{
    /// <summary>
    /// Factory creating a new instance of AudienceAreaVisual.
    /// </summary>
    class AudienceAreaVisualFactory : IItemPairFinder
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="highlightedObject"> The currently highlighted object. </param>
        /// <param name="themeManager"> Manager for theme management. </param>
        /// <param name="layerInfo"> Info object for the owning visualization layer for this module. </param>
        /// <param name="singleSelectionForFrontDrag"> Selection used by the handle at the start of the area. </param>
        /// <param name="singleSelectionForBackDrag"> Selection used by the handle at the end of the area. </param>
        /// <param name="areaFrontBackLabelsVisuFactory"> Factory for the front and back labels. </param>
        /// <param name="areaCoordinateHighlightingVisuFactory"> Factory for the coordinate highlighting. </param>
        public AudienceAreaVisualFactory(IValueHolder3 highlightedObject, s4dti.ThemeManager themeManager, IIntMap layerInfo, IValueHolder3 singleSelectionForFrontDrag,
                              IValueHolder3 singleSelectionForBackDrag,
                              IRecordFactory areaFrontBackLabelsVisuFactory,
                              IRecordBuilder areaCoordinateHighlightingVisuFactory)
        {
            // Argument guards here
            Validation.ArgumentGuard.ThrowIfNull(highlightedObject);
            Validation.ArgumentGuard.ThrowIfNull(themeManager);
            Validation.ArgumentGuard.ThrowIfNull(layerInfo);
            Validation.ArgumentGuard.ThrowIfNull(singleSelectionForFrontDrag);
            Validation.ArgumentGuard.ThrowIfNull(singleSelectionForBackDrag);
            Validation.ArgumentGuard.ThrowIfNull(areaFrontBackLabelsVisuFactory);
            Validation.ArgumentGuard.ThrowIfNull(areaCoordinateHighlightingVisuFactory);
            
            m_themeManager = themeManager;
            m_highlightedObject = highlightedObject;
            m_singleSelectionForFrontDrag = singleSelectionForFrontDrag;
            m_layerInfo = layerInfo;
            m_singleSelectionForBackDrag = singleSelectionForBackDrag;
            m_areaFrontBackLabelsVisuFactory = areaFrontBackLabelsVisuFactory;
            m_areaCoordinateHighlightingVisuFactory = areaCoordinateHighlightingVisuFactory;
        }

        /// <summary>
        /// Create a new instance of AudienceAreaVisual.
        /// </summary>
        /// <param name="referencePoint">Reference Point there the visualization object will attached to as child layer.</param>
        /// <param name="theArea"> The area being attached to the reference Point. </param>
        /// <returns> New instance of AudienceAreaVisual. </returns>
        public IExtendedHandle Create(IDelayHandler referencePoint, IEditableItem theArea)
        {
            // Only the area is checked here; AudienceAreaVisual itself rejects a null
            // referencePoint.
            Validation.ArgumentGuard.ThrowIfNull(theArea);

            // Every visual made by this factory shares the same highlight, selection and factory
            // instances.
            return new AudienceAreaVisual(referencePoint, theArea, m_highlightedObject, m_themeManager, m_layerInfo, m_singleSelectionForFrontDrag, m_singleSelectionForBackDrag, m_areaFrontBackLabelsVisuFactory, m_areaCoordinateHighlightingVisuFactory);
        }

        #region Private members

        private readonly s4dti.ThemeManager m_themeManager;
        private readonly IIntMap m_layerInfo;
        private readonly IValueHolder3 m_singleSelectionForFrontDrag;
        private readonly IValueHolder3 m_singleSelectionForBackDrag;
        private readonly IRecordFactory m_areaFrontBackLabelsVisuFactory;
        private readonly IRecordBuilder m_areaCoordinateHighlightingVisuFactory;
        private readonly IValueHolder3 m_highlightedObject;

        #endregion
    }
}
