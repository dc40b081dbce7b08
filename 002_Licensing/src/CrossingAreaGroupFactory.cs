/*
 * Passes the shared mapper, theme manager, layer info and warning factory to each
 * CrossingAreaGroup it creates. Create builds a new group for the given line group on every call,
 * and that group creates and disposes its own connection scope.
 */
using System.ComponentModel.Composition;

namespace Licensing
{
	[Export]
	class CrossingAreaGroupFactory : IAltItemSelector
	{
		public CrossingAreaGroupFactory(ISessionSource miniSpeakerLineMapper,
			s4dti.ThemeManager themeManager, IIntMap layerInfo,
			IItemLookup2 warningVisualFactory)
		{
			m_miniSpeakerLineMapper = miniSpeakerLineMapper;
			m_themeManager = themeManager;
			m_layerInfo = layerInfo;
			m_warningVisualFactory = warningVisualFactory;
		}

		public IExtendedHandle Create(IGroupNode2 miniSpeakerLine)
        {
			return new CrossingAreaGroup(miniSpeakerLine, m_miniSpeakerLineMapper, m_themeManager, m_layerInfo, m_warningVisualFactory);
		}

		private readonly ISessionSource m_miniSpeakerLineMapper;
		private readonly s4dti.ThemeManager m_themeManager;
		private readonly IIntMap m_layerInfo;
		private readonly IItemLookup2 m_warningVisualFactory;
		
	}
}
