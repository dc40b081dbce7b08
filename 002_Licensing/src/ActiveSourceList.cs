/*
 * Exposes, as a group, the sound sources from the series that also appear in the project's own
 * sound source list. It re-announces that filtered set whenever the series gains or loses items,
 * or the project reports its sound sources updated. A series item with no tag match in the project
 * is left out of Members.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using S4.Core;
using Geometry;
namespace Licensing
{
	[Export]
	internal class ActiveSourceList : IGroupState
	{
		private readonly IDocumentState project;
		private readonly IObservableSeries<IPanelModel> soundSources;
		public ActiveSourceList( IDocumentState project, IObservableSeries<IPanelModel> soundSources )
		{
			ArgumentGuard.ThrowIfNullNamed( project, "project" );
			ArgumentGuard.ThrowIfNullNamed( soundSources, "soundSources" );
			this.project = project;
			this.soundSources = soundSources;
			this.soundSources.ItemsAdded += OnSoundSourcesChanged;
			this.soundSources.ItemsRemoved += OnSoundSourcesChanged;
			this.project.SoundSourcesUpdated += RaiseMembersChanged;
		}
		private void OnSoundSourcesChanged( IEnumerable<IPanelModel> items )
		{
			RaiseMembersChanged();
		}
		public bool IsComplete
		{
			get { return project.SoundSources != null && project.SoundSources.Any(); }
		}
		public IEnumerable<IPanelModel> Members
		{
			get { return soundSources.Items.Where( IsActive ); }
		}
		public event Action<IEnumerable<IPanelModel>> MembersChanged;
		private void RaiseMembersChanged()
		{
			EventRaiser.Raise( MembersChanged, Members );
		}
		/// <summary>
		/// Tags are compared with == on object, so a match means the same object by reference, not
		/// Equals.
		/// </summary>
		private bool IsActive( IPanelModel source )
		{
			return project.SoundSources.Any( item => item.Tag == source.Tag );
		}
	}
}
