/*
 * Keeps speaker elements and a parallel list of sessions. Each session is created by
 * runner.RunAsync from its element, the callback and the current speaker definition. Position i in
 * both lists always refers to the same element, so add, insert, remove and clear change both
 * together. Grouping runs when it is enabled with a group size above 1. Playing sessions are split
 * into consecutive runs of that size: the first of each run leaves any leader and becomes leader,
 * and the rest join it. Otherwise every session leaves. StatusChanged reports each change with a
 * ViewFlags value.
 */
namespace Licensing
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using BRASATRA.Focus.Model.SoundSources.Linearray;

	internal class ElementCollection2 : IStatusSource3
	{
		private readonly Action callback;
		private readonly IAsyncRunner runner;
		private readonly Units2.IWorker host;
		private bool groupingEnabled;
		private int groupSize;
		private s4sogll.LinearrayBlock speakerDef;
		private bool isActive;
		private readonly List<SpeakerElement> elements = new List<SpeakerElement>();
		private readonly List<IPatchSession> bindings = new List<IPatchSession>();
		/// <summary>
		/// A null definition throws. The group size comes from settings only when grouping is
		/// enabled, otherwise it is 1.
		/// </summary>
		public ElementCollection2(Action callback, bool isActive, s4sogll.LinearrayBlock speakerDef, IAsyncRunner runner, Units2.IWorker host, IStatusSource settings)
		{
			if (speakerDef == null) {
				throw new Exception("Cannot initialized without valid speaker def.");
			}
			this.speakerDef = speakerDef;
			this.runner = runner;
			this.host = host;
			this.groupingEnabled = settings.GroupCabinetGainsEnabled;
			this.callback = callback;
			this.groupSize = this.groupingEnabled ? settings.GroupCabinetGainsGroupSize : 1;
			this.isActive = isActive;
		}
		public int ElementCount
		{
			get { return this.elements.Count; }
		}
		public bool GroupCabinetGainsEnabled
		{
			get { return this.groupingEnabled; }
			// Disabling forces the size back to 1 and reports Locked. Enabling keeps the current
			// size, so with size 1 sessions stay ungrouped until Code is raised.
			set
			{
				if (this.groupingEnabled == value)
					return;
				this.groupingEnabled = value;
				if (!this.groupingEnabled && this.groupSize != 1) {
					this.groupSize = 1;
					OnStatusChanged(ViewFlags.Locked);
				}
				UpdateGrouping();
			}
		}
		public IList<SpeakerElement> Elements
		{
			get { return this.elements.AsReadOnly(); }
		}
		public Action Callback
		{
			get { return this.callback; }
		}
		public s4sogll.LinearrayBlock SpeakerDef
		{
			get { return this.speakerDef; }
		}
		/// <summary>
		/// The group size. Any value of 1 or less releases all grouping, because UpdateGrouping
		/// applies groups only above 1.
		/// </summary>
		public int Code
		{
			get { return this.groupSize; }
			set
			{
				if (value == this.groupSize)
					return;
				this.groupSize = value;
				UpdateGrouping();
				OnStatusChanged(ViewFlags.Locked);
				this.host.Start();
			}
		}
		public IEnumerable<IPlaybackState> States
		{
			get { return this.bindings; }
		}
		public bool IsActive
		{
			get { return this.isActive; }
		}
		public event Action<ViewFlags> StatusChanged;

		/// <summary>
		/// The session is unsubscribed and disposed before it leaves the list so it sends no
		/// further changes here.
		/// </summary>
		public void RemoveElement(int index)
		{
			this.elements.RemoveAt(index);
			this.bindings[index].ElementChanged -= OnBindingChange;
			this.bindings[index].Dispose();
			this.bindings.RemoveAt(index);
			UpdateGrouping();
			OnStatusChanged(ViewFlags.None);
		}
		public void AddElement(SpeakerElement element)
		{
			this.elements.Add(element);
			// The session takes the definition current now; a later SetSpeakerDef does not rebuild
			// existing sessions.
			this.bindings.Add(this.runner.RunAsync(element, this.callback, this.speakerDef));
			this.bindings.Last().ElementChanged += OnBindingChange;
			UpdateGrouping();
			OnStatusChanged(ViewFlags.None);
		}
		public void InsertElement(int index, SpeakerElement element)
		{
			this.elements.Insert(index, element);
			this.bindings.Insert(index, this.runner.RunAsync(element, this.callback, this.speakerDef));
			this.bindings[index].ElementChanged += OnBindingChange;
			UpdateGrouping();
			OnStatusChanged(ViewFlags.None);
		}
		/// <summary>
		/// Sessions are disposed without regrouping, since none remain.
		/// </summary>
		public void Clear()
		{
			this.elements.Clear();
			foreach (IPatchSession binding in this.bindings) {
				binding.ElementChanged -= OnBindingChange;
				binding.Dispose();
			}
			this.bindings.Clear();
			OnStatusChanged(ViewFlags.None);
		}
		/// <summary>
		/// Only replaces the stored definition; no event is raised and existing sessions keep
		/// theirs.
		/// </summary>
		public void SetSpeakerDef(s4sogll.LinearrayBlock speakerDef)
		{
			if (speakerDef == null) {
				throw new Exception("SpeakerDef is null.");
			}
			this.speakerDef = speakerDef;
		}
		/// <summary>
		/// Hidden is reported only when the stored flag actually changes.
		/// </summary>
		public void SetIsReadOnly(bool value)
		{
			if (this.isActive != value) {
				this.isActive = value;
				OnStatusChanged(ViewFlags.Hidden);
			}
		}
		private void UpdateGrouping()
		{
			if (this.groupingEnabled && this.groupSize > 1) {
				ApplyGrouping();
				return;
			}
			ReleaseGrouping();
		}
		/// <summary>
		/// Non-playing sessions are skipped without advancing position and keep their state.
		/// Example: size 3 and playing sessions A to E give A leading B and C, and D leading E. A
		/// leader is always set before the first Join, since position 0 comes first.
		/// </summary>
		private void ApplyGrouping()
		{
			int position = 0;
			IPatchSession leader = null;
			foreach (IPatchSession binding in this.bindings) {
				if (binding.IsPlaying) {
					if (position % this.groupSize == 0) {
						binding.Leave();
						leader = binding;
					}
					else {
						binding.Join(leader);
					}
					position++;
				}
			}
		}
		private void ReleaseGrouping()
		{
			foreach (IPatchSession binding in this.bindings) {
				binding.Leave();
			}
		}
		/// <summary>
		/// Only the enum's default value triggers regrouping.
		/// </summary>
		private void OnBindingChange(ElementProperty property)
		{
			if (property == default(ElementProperty)) {
				UpdateGrouping();
			}
		}
		private void OnStatusChanged(ViewFlags flags)
		{
			Action<ViewFlags> handler = this.StatusChanged;
			if (handler != null) {
				handler(flags);
			}
		}
	}
}
