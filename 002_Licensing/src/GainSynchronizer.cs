using BRASATRA.Focus.Model.SoundSources.Linearray;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Licensing
{
	/// <summary>
	/// Pushes each playback element's Position into the project entries mapped to that element, and
	/// redoes it whenever an element's gain changes or playback finishes.
	/// </summary>
	internal class GainSynchronizer : IDisposable, IReleaser
	{
		private readonly ISoundProject project;
		private readonly IPlaybackHandle playbackHandle;
		private readonly IStatusSource3 statusSource;
		private IEnumerable<IPlaybackState> states;
		public GainSynchronizer(ISoundProject soundProject, s4sogll.Channel channel, IStatusSource3 source, IPlaybackHandleFactory handleFactory)
		{
			project = soundProject;
			playbackHandle = handleFactory.CreatePlaybackHandle(channel);
			statusSource = source;
			// Hooked for the object's lifetime; Dispose removes it again.
			playbackHandle.Finished += new Action(OnFinished);
			Subscribe();
			ApplyGains();
		}

		public void Release()
		{
			Dispose();
		}

		public void Dispose()
		{
			Unsubscribe();
			playbackHandle.Finished -= new Action(OnFinished);
		}

		private void Subscribe()
		{
			// The sequence is captured here so Unsubscribe detaches from exactly the states that
			// were subscribed, even if States later yields different ones.
			states = statusSource.States;
			foreach (IPlaybackState state in states)
			{
				state.ElementChanged += new Action<ElementProperty>(OnElementChanged);
			}
		}

		private void Unsubscribe()
		{
			foreach (IPlaybackState state in states)
			{
				state.ElementChanged -= new Action<ElementProperty>(OnElementChanged);
			}
		}

		private void OnFinished()
		{
			// After playback finishes, handlers move from the old states to the current ones
			// before gains are reapplied.
			Unsubscribe();
			Subscribe();
			ApplyGains();
		}

		private void OnElementChanged(ElementProperty property)
		{
			// Only gain changes trigger a refresh; other element properties are ignored.
			if (property != ElementProperty.Gain)
			{
				return;
			}
			ApplyGains();
		}

		private void ApplyGains()
		{
			// Count and ElementAt enumerate States again on every step, so the work grows
			// quadratically with the number of states.
			for (int index = 0; index < statusSource.States.Count<IPlaybackState>(); index++)
			{
				foreach (int entryIndex in GetEntryIndices(index))
				{
					project.SetValue(entryIndex, statusSource.States.ElementAt(index).Position);
				}
			}
		}

		/// <summary>
		/// Returns every entry whose Index equals the element index, so one element can drive
		/// several entries, or none if nothing matches.
		/// </summary>
		private IEnumerable<int> GetEntryIndices(int elementIndex)
		{
			List<int> indices = new List<int>();
			for (int i = 0; i < playbackHandle.Entries.Count; i++)
			{
				if (playbackHandle.Entries[i].Index == elementIndex)
				{
					indices.Add(i);
				}
			}
			return indices;
		}
	}
}
