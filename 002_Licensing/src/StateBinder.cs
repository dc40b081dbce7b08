/*
 * Opens a settings editor created by the factory and records whether it was accepted or cancelled.
 * The constructor attaches the value box, and the item box only if includeItem is set. Accept sets
 * State to Forward and cancel sets it to Backward, and each then runs Finish. Finish unsubscribes,
 * detaches both boxes and closes the editor. The envelope is stored, but nothing here reads or
 * writes it.
 */
namespace Licensing
{
	internal class StateBinder
	{
		public enum ActionState
		{
			Initial,
			Forward,
			Backward
		}

		private readonly s4fgi.IFirGenerationSettingsEditor stepper;
		
		private readonly IEnvelopeParams envelope;
		
		private readonly IValueBox valueBox;
		
		private readonly IValueBoxAlt itemBox;

        private ActionState state;

		public StateBinder(s4fgi.IFirGenerationSettingsEditorFactory guiFactory, IValueBox valueBox, IValueBoxAlt itemBox, IEnvelopeParams envelope, bool includeItem)
		{
			State = ActionState.Initial;

			stepper = guiFactory.CreateEditor();
			this.envelope = envelope;
			this.valueBox = valueBox;
			this.itemBox = itemBox;

			stepper.SetGainField(this.valueBox.GetSourceObject());

			if (includeItem)
			{
				stepper.SetNormalizeBox(this.itemBox.GetSourceObject());
			}

			Subscribe();
		}

		public ActionState State
		{
			get { return state; }
			private set { state = value; }
		}

		/// <summary>
		/// Only shows the editor again; State keeps its last value and no handlers are reattached.
		/// </summary>
		public void Reset()
		{
			stepper.ShowEditor();
		}

		private void Subscribe()
		{
			stepper.Accepted += OnForward;
			stepper.Cancelled += OnBackward;
		}

		private void Unsubscribe()
		{
			stepper.Accepted -= OnForward;
			stepper.Cancelled -= OnBackward;
		}

		private void OnForward()
		{
			State = ActionState.Forward;

			Finish();
		}

		private void OnBackward()
		{
			State = ActionState.Backward;

			Finish();
		}

		private void Finish()
		{
			Unsubscribe();
			valueBox.Detach();
			itemBox.Detach();
			
			stepper.CloseEditor();
		}
	}
}
