/*
 * Binds a ruler dialog to an envelope's shape and step count and records how the dialog was
 * closed. The constructor attaches the value box, and the item box only if includeItem is set, to
 * the ruler. It then copies the envelope's shape and steps into the ruler and subscribes both
 * ways: ruler edits write to the envelope, and envelope change events refresh the ruler. Accept or
 * cancel sets Mode to Primary or Secondary and runs Finish, which removes every subscription,
 * detaches both boxes and closes the editor. Mode stays Neutral until one of those events arrives.
 */
namespace Licensing
{
	internal class ModeBinder
	{
		public enum ModeState
		{

			Neutral,
			Primary,
			Secondary
		}

		private readonly s4fgi.RulerModel ruler;

		private readonly IEnvelopeParams envelope;

		private readonly IValueBox valueBox;

		private readonly IValueBoxAlt itemBox;

		private ModeBinder.ModeState mode;
		public ModeBinder(s4fgi.RulerModel ruler, IValueBox valueBox, IValueBoxAlt itemBox, IEnvelopeParams envelope, bool includeItem)
		{
			Mode = ModeState.Neutral;

            this.ruler = ruler;
            this.envelope = envelope;
            this.valueBox = valueBox;
            this.itemBox = itemBox;

			this.ruler.SetGainField(this.valueBox.GetSourceObject());

			if (includeItem)
			{
				this.ruler.SetNormalizeBox(this.itemBox.GetSourceObject());
			}

			// The ruler is filled before subscribing, so these initial assignments reach no
			// handler of this class.
			UpdateRuler();
			SubscribeRuler();
			SubscribeEnvelope();
		}

		public ModeState Mode
		{
			get
            {
                return mode;
            }
			private set
            {
                mode = value;
            }
		}

		/// <summary>
		/// Only shows the editor again; Mode and the subscriptions are not restored.
		/// </summary>
		public void Reset()
		{
			ruler.ShowEditor();
		}

		private void UpdateRuler()
		{
			UpdateShape();
			UpdateSteps();
		}

		private void UpdateShape()
		{
			ruler.SampleRate = envelope.Shape.Hertz;
		}

		private void UpdateSteps()
		{
			ruler.Length = envelope.Steps;
		}

		private void SubscribeRuler()
		{
			ruler.Accepted += OnPrimaryChosen;
			ruler.Cancelled += OnSecondaryChosen;

			ruler.SampleRateEdited += OnShapeEdited;
            ruler.LengthEdited += OnStepsEdited;
        }

		private void UnsubscribeRuler()
		{
			ruler.Accepted -= OnPrimaryChosen;
            ruler.Cancelled -= OnSecondaryChosen;

            ruler.SampleRateEdited -= OnShapeEdited;
            ruler.LengthEdited -= OnStepsEdited;
        }

		private void SubscribeEnvelope()
		{
			envelope.ShapeChanged += OnShapeChanged;
			envelope.StepsChanged += OnStepsChanged;
		}

		private void UnsubscribeEnvelope()
		{
			envelope.ShapeChanged -= OnShapeChanged;
			envelope.StepsChanged -= OnStepsChanged;
		}

		private void OnPrimaryChosen()
		{
			Mode = ModeState.Primary;

			Finish();
		}

		private void OnSecondaryChosen()
		{
			Mode = ModeState.Secondary;

			Finish();
		}

		private void OnShapeEdited()
		{
			// The ruler's value is converted to double and wrapped in a new SampleRate;
			// UpdateShape reads it back through Hertz.
			envelope.Shape = new s4si.SampleRate(System.Convert.ToDouble(ruler.SampleRate));
		}

		private void OnStepsEdited()
		{
			envelope.Steps = ruler.Length;
		}

		private void OnShapeChanged()
		{
			UpdateShape();
		}

		private void OnStepsChanged()
		{
			UpdateSteps();
		}

		private void Finish()
		{
			// After these steps, edits no longer flow in either direction.
			UnsubscribeRuler();
			UnsubscribeEnvelope();
			valueBox.Detach();
			itemBox.Detach();

			ruler.CloseEditor();
		}
	}
}
