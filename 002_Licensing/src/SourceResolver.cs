/*
 * Finds the audience zone that is, by reference, the node's tag. The first match wins, and no
 * match throws an ArgumentException without a message.
 */
using System;
using System.ComponentModel.Composition;
namespace Licensing
{
	[Export]
	internal class SourceResolver : IAnalyzer
	{
		private readonly IDocumentState project;
		public SourceResolver( IDocumentState project )
		{
			this.project = project;
		}
		public AudienceZone Analyze( IGroupNode2 node )
		{
			foreach( AudienceZone zone in project.AudienceZoneManager.Strokes )
			{
				if( node.Tag == ( object )zone )
				{
					return zone;
				}
			}
			throw new ArgumentException();
		}
	}
}
