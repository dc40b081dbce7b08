/*
 * Creates AudienceAreaOutline instances for the composition container. The constructor rejects
 * null services. Create checks its arguments, asks the history factory for a handle bound to the
 * edited item, and places the outline on the layer index given by Dimension3000.
 */
using System.ComponentModel.Composition;
using Geometry;

namespace Licensing
{
    /// <summary>
    /// Factory creating the outline visualization of an audience area.
    /// </summary>
    [Export]
    class AudienceAreaOutlineFactory : IItemSearch
    {
        public AudienceAreaOutlineFactory(s4dti.ThemeManager themeManager, IIntMap layerInfo, IHistoryFactory historyFactory)
        {
            Validation.ArgumentGuard.ThrowIfNull(themeManager);
            Validation.ArgumentGuard.ThrowIfNull(layerInfo);
            Validation.ArgumentGuard.ThrowIfNull(historyFactory);

            m_themeManager = themeManager;
            m_layerInfo = layerInfo;
            m_historyFactory = historyFactory;
        }

        public IExtendedHandle Create(IEditableItem editedAreaModel, PositionOrientation2 connectorSource)
        {
            Validation.ArgumentGuard.ThrowIfNull(editedAreaModel);
            Validation.ArgumentGuard.ThrowIfNull(connectorSource);

            // Each call creates a new history handle, so each outline listens to its own
            // Invalidated event.
            return new AudienceAreaOutline(editedAreaModel, m_historyFactory.CreateHandle(editedAreaModel), m_themeManager, m_layerInfo.Dimension3000);
        }

        #region Private members

        private readonly s4dti.ThemeManager m_themeManager;
        private readonly IIntMap m_layerInfo;
        private readonly IHistoryFactory m_historyFactory;

        #endregion
    }
}
