/*
 * Subscribes to the settings' LevelsChanged in the constructor and forwards each event through
 * Invalidated, which defaults to calling Pause. Assigning Invalidated changes that reaction.
 * SettingsSource returns the wrapped settings, and AreaPointsMapper reads the levels and interval
 * through it.
 */
using System;
using System.ComponentModel;
using S4.Core.Data.Objects;
using BRASATRA.ObjectModel.Interfaces;

namespace Licensing
{
	/// <summary>
	/// Wraps the resolution settings as a derived data object, so level changes reach dependents
	/// through Pause.
	/// </summary>
	internal class MappingResolutionSource : Agents.DataObject, INamedSource, Agents.IWorkItem
	{
		public MappingResolutionSource(IMeasurementSource settings) : base(DataObjectType.StandardObject)
		{
			// Invalidated is set before subscribing, so a LevelsChanged event raised at any later
			// point finds a delegate to call.
			this.Invalidated = new System.Action(delegate()
			{
				this.Pause();
			});
			this.settings = settings;
			this.settings.LevelsChanged += this.OnLevelsChanged;
		}

		public IMeasurementSource SettingsSource
		{
			get
			{
				return this.settings;
			}
		}

		private void OnLevelsChanged()
		{
			// Invalidated is invoked directly, so it must not be set to null.
			this.Invalidated();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public System.Action Invalidated
		{
			get
			{
				return this.invalidated;
			}
			set
			{
				this.invalidated = value;
			}
		}

		private readonly IMeasurementSource settings;

		private System.Action invalidated;
	}
}
