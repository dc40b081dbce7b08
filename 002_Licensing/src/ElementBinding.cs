/*
 * Exposes one patch editor as a session that other code can observe and group. The editor's Saved
 * and Loaded events are turned into ElementChanged notifications tagged with ElementProperty
 * values. A session can follow a leader. Join subscribes to the leader's changes, and each change
 * schedules a copy of the leader's Position through the worker. syncRoot guards the leader field,
 * which the worker callback reads again before copying.
 */
namespace Licensing
{
	using System;
	using BRASATRA.Focus.Model.SoundSources.Linearray;

	internal class ElementBinding : IPatchSession, IPlaybackState, IDisposable
	{
		private readonly IPatchEditor element;
		private readonly Action onChange;
		private readonly Units2.IWorker host;
		private readonly SpeakerViewModel view;
		private IPatchSession leader;
		private readonly object syncRoot = new object();
		/// <summary>
		/// Handlers attached here are detached again in Dispose.
		/// </summary>
		public ElementBinding(IPatchEditor editor, Action onChange, s4sogll.LinearrayBlock speakerDef, Units2.IWorker host)
		{
			this.element = editor;
			this.element.Saved += OnMechanicsChange;
			this.element.Loaded += OnAlignmentChange;
			this.onChange = onChange;
			this.host = host;
			this.leader = null;
			this.view = new SpeakerViewModel(this.element, this.onChange, speakerDef);
		}
		public bool IsPlaying
		{
			get { return this.element.Output.IsEnabled; }
		}
		public bool IsPaused
		{
			// True while no leader is followed.
			get { return this.leader == null; }
		}
		public double Position
		{
			get { return this.element.Level; }
			set
			{
				// A copy that carries an equal value raises no callback or events.
				if (Math.Abs(this.element.Level - value) < double.Epsilon)
					return;
				this.element.Level = value;
				this.onChange();
				OnAlignmentChange();
			}
		}
		public event Action<ElementProperty> ElementChanged;
		public s4fgi.ISpeakerViewModel Clock
		{
			get { return this.view; }
		}
		public string Name
		{
			get { return this.element.Output.Label; }
		}
		/// <summary>
		/// The session must not be null. IsGainSetable is raised only when switching from free to
		/// following; swapping one leader for another stays quiet. The position is copied at once,
		/// outside the lock.
		/// </summary>
		public void Join(IPatchSession session)
		{
			bool notify = true;
			lock (this.syncRoot) {
				if (this.leader != null) {
					this.leader.ElementChanged -= OnLeaderChange;
					notify = false;
				}
				this.leader = session;
				this.leader.ElementChanged += OnLeaderChange;
			}
			this.Position = this.leader.Position;
			if (notify)
				EventRunner.EventRaiser.Raise(this.ElementChanged, ElementProperty.IsGainSetable);
		}
		/// <summary>
		/// Repeated calls raise nothing once no leader is left.
		/// </summary>
		public void Leave()
		{
			bool notify = false;
			lock (this.syncRoot) {
				if (this.leader != null) {
					this.leader.ElementChanged -= OnLeaderChange;
					this.leader = null;
					notify = true;
				}
			}
			if (notify)
				EventRunner.EventRaiser.Raise(this.ElementChanged, ElementProperty.IsGainSetable);
		}
		/// <summary>
		/// Raises HasGain, BoxTypeLabel, Gain, InputConfig and then IsGainSetable, in that order.
		/// </summary>
		private void OnMechanicsChange()
		{
			EventRunner.EventRaiser.Raise(this.ElementChanged, ElementProperty.HasGain);
			EventRunner.EventRaiser.Raise(this.ElementChanged, ElementProperty.BoxTypeLabel);
			OnAlignmentChange();
			EventRunner.EventRaiser.Raise(this.ElementChanged, ElementProperty.InputConfig);
			EventRunner.EventRaiser.Raise(this.ElementChanged, ElementProperty.IsGainSetable);
		}
		private void OnAlignmentChange()
		{
			EventRunner.EventRaiser.Raise(this.ElementChanged, ElementProperty.Gain);
		}
		/// <summary>
		/// Any property change from the leader triggers a copy, but the copy runs through
		/// host.Execute rather than inside this handler.
		/// </summary>
		private void OnLeaderChange(ElementProperty property)
		{
			lock (this.syncRoot) {
				if (this.leader == null)
					return;
				this.host.Execute(CopyLeaderPosition);
			}
		}
		
		public void Dispose()
		{
			this.element.Saved -= OnMechanicsChange;
			this.element.Loaded -= OnAlignmentChange;
			if (this.leader != null)
				this.leader.ElementChanged -= OnLeaderChange;
		}

		/// <summary>
		/// The leader is read again under the lock because Leave may have run between scheduling
		/// and execution.
		/// </summary>
		private void CopyLeaderPosition()
		{
			IPatchSession current;
			lock (this.syncRoot)
				current = this.leader;
			if (current == null)
				return;
			this.Position = current.Position;
		}
	}
}
