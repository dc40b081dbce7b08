/*
 * Keeps the steering model's Gain equal to the envelope's Attack. The constructor copies Attack
 * into Gain, GainChanged writes Gain back to Attack, and AttackChanged copies Attack into Gain
 * again. GetSourceObject exposes the steering model for an editor to host, and Detach removes both
 * handlers.
 */
using BRASATRA.Focus.Model;

namespace Licensing
{
	internal class SyncedValueBinder : IValueBox
	{
		private readonly IEnvelopeParams envelope;

		private readonly s4fgi.SteeringModel steering;

		public SyncedValueBinder(s4fgi.SteeringModel steering, IEnvelopeParams envelope)
		{
			this.steering = steering;
			this.envelope = envelope;

			// The initial copy runs before the handlers are attached, so it is not echoed back to
			// the envelope by OnSourceChanged.
			UpdateSource();

			this.steering.GainChanged += OnSourceChanged;
			this.envelope.AttackChanged += OnAttackChanged;
		}

		public object GetSourceObject()
		{
			return steering;
		}

		public void Detach()
		{
			steering.GainChanged -= OnSourceChanged;
			envelope.AttackChanged -= OnAttackChanged;
		}

		private void OnSourceChanged()
		{
			envelope.Attack = steering.Gain;
		}

		private void OnAttackChanged()
		{
			UpdateSource();
		}

		private void UpdateSource()
		{
			steering.Gain = envelope.Attack;
		}
	}
}
