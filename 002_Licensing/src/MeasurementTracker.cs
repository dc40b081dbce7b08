/*
 * Caches a scale factor equal to the document's maximum radius and announces changes through
 * Scaled. The constructor reads the initial radius and subscribes to four document events. Each
 * OnDocumentChanged overload matches one event's argument type and simply calls UpdateFactor.
 */
using System;
using System.ComponentModel.Composition;
using S4.Core;

namespace Licensing
{
    [Export]
    internal class MeasurementTracker : IScalable
    {
        private readonly IDocumentState documentState;

        public MeasurementTracker(IDocumentState state)
        {
            documentState = state;
            factor = documentState.GetMaxRadius();
            documentState.ProjectChanged += this.OnDocumentChanged;
            documentState.ZoneChanged += this.OnDocumentChanged;
            documentState.SelectionChanged += this.OnDocumentChanged;
            documentState.AudienceZoneManager.MembershipChanged += this.OnDocumentChanged;
        }

        private double factor;
        public double Factor
        {
            get { return factor; }
        }

        public event Action Scaled;

        private void OnDocumentChanged(object sender, FlagAndTarget args)
        {
            UpdateFactor();
        }

        private void OnDocumentChanged(object sender, TargetState args)
        {
            UpdateFactor();
        }

        private void OnDocumentChanged(object sender, ProjectStageChangeArgs args)
        {
            UpdateFactor();
        }

        private void OnDocumentChanged(object sender, ChangeStatus args)
        {
            UpdateFactor();
        }

        private void UpdateFactor()
        {
            var radius = documentState.GetMaxRadius();
            // A difference below double.Epsilon counts as no change: with a factor of 2.0, a new
            // radius of 2.0 raises nothing, while 2.5 is stored and raises Scaled.
            if (Math.Abs(factor - radius) < double.Epsilon)
            {
                return;
            }

            factor = radius;
            EventRaiser.Raise(Scaled);
        }
    }
}
