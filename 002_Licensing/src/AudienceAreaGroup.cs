using System;
using System.Collections.Generic;
using System.Linq;

namespace Licensing
{
	/// <summary>
	/// A named selection of audience areas, kept by the areas' identifiers and saved like a group of
	/// sound sources; the zone layout saves the groups and the mapping toolbar offers them.
	/// </summary>
	internal class AudienceAreaGroup : GuidGroup
	{
		/// <summary>
		/// The first group that holds exactly the given areas, in any order, or null.
		/// </summary>
		public static AudienceAreaGroup FindMatching(List<AudienceAreaGroup> groups, List<IShapeModel> areas)
		{
			return groups?.FirstOrDefault(group => group.MatchesExactly(areas));
		}

		public bool ContainsItem(IShapeModel area)
		{
			return area != null && Guids.Contains(area.Identifier);
		}

		/// <summary>
		/// Whether the group holds exactly the given areas, in any order; a null list never matches.
		/// </summary>
		public bool MatchesExactly(List<IShapeModel> areas)
		{
			return areas != null && areas.Count == Guids.Count && areas.All(ContainsItem);
		}

		/// <summary>
		/// Drops the ids of areas that none of the zones holds any more.
		/// </summary>
		public void RetainItems(List<AudienceZone> zones)
		{
			var present = new HashSet<Guid>(zones.SelectMany(zone => zone.Geometry.Areas).Select(area => area.Identifier));
			Guids.RemoveAll(id => !present.Contains(id));
		}
	}
}
