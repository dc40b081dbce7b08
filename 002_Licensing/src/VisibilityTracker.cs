/*
 * Answers hit tests for the overlays of audience zones and section planes, and is exported through
 * MEF. Three dictionaries keyed by overlay id hold the overlay, whether it is currently empty, and
 * an ImageSource wrapping it; AddOverlay and RemoveOverlay keep them in step as zones and planes
 * come and go. Missed is raised when a non-empty overlay is added or removed, or when an overlay
 * switches between empty and non-empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Licensing
{
    [Export]
    internal class VisibilityTracker : IHitTester2
    {
        public VisibilityTracker(IDocumentState documentState)
        {
            overlays = new Dictionary<EventRunner.ObjectId, ImageOverlay>();
            hiddenStates = new Dictionary<EventRunner.ObjectId, bool>();
            sources = new Dictionary<EventRunner.ObjectId, IRenderable>();

            document = documentState;

            // Handlers are attached before existing overlays are loaded; any Missed raised during
            // loading reaches no outside listener, because none can subscribe yet.
            document.AudienceZoneManager.MembershipChanged += OnZonesChanged;
            document.SectionPlaneManager.ListChanged += OnElementsChanged;

            foreach (AudienceZone isolatedpoint in document.AudienceZoneManager.Strokes)
            {
                AddOverlay(isolatedpoint.Overlay);
            }

            foreach (LineElement rayitem in document.SectionPlaneManager.Planes)
            {
                AddOverlay(rayitem.LayoutImage);
            }
        }


        /// <summary>
        /// A target resolves only if it is a currently listed zone or plane; an empty overlay
        /// counts as hidden and yields false with a null source, the same as an unknown target.
        /// </summary>
        public bool TryHit(object target, out IRenderable source)
        {
            ImageOverlay overlay;
            if (!TryFindOverlay(target, out overlay))
            {
                source = null;
                return false;
            }

            if (hiddenStates[overlay.Id])
            {
                source = null;
                return false;
            }

            source = sources[overlay.Id];
            return true;
        }


        public event Action Missed;



        private bool TryFindOverlay(object target, out ImageOverlay overlay)
        {
            // Matching compares references against the object target, and a zone match wins over a
            // plane match when the same object appears in both lists.
            List<AudienceZone> matchingZones = document.AudienceZoneManager.Strokes.FindAll(zone => zone == target);
            List<LineElement> matchingElements = document.SectionPlaneManager.Planes.FindAll(element => element == target);

            if (matchingZones.Count == 0 && matchingElements.Count == 0)
            {
                overlay = null;
                return false;
            }

            if (matchingZones.Count > 0)
            {
                overlay = matchingZones.First().Overlay;
            }
            else
            {
                overlay = matchingElements.First().LayoutImage;
            }

            return true;
        }

        private void OnZonesChanged(object sender, FlagAndTarget args)
        {
            if (args.IsEnabled)
            {
                AddOverlay(args.Target.Overlay);
                return;
            }

            RemoveOverlay(args.Target.Overlay);
        }

        private void OnElementsChanged(object sender, ChangeState args)
        {
            if (args.IsVisible)
            {
                AddOverlay(args.Reason.LayoutImage);
                return;
            }

            RemoveOverlay(args.Reason.LayoutImage);
        }

        private void AddOverlay(ImageOverlay overlay)
        {
            overlay.Changed += OnOverlayChanged;
            // Dictionary.Add throws ArgumentException for an overlay id already tracked, after the
            // Changed handler has already been attached.
            overlays.Add(overlay.Id, overlay);

            hiddenStates.Add(overlay.Id, overlay.IsEmpty);
            sources.Add(overlay.Id, new ImageSource(overlay));
            if (!overlay.IsEmpty)
            {
                OnMissed();
            }
        }

        private void RemoveOverlay(ImageOverlay overlay)
        {
            // Detaching first stops a removed overlay from reaching OnOverlayChanged, which looks
            // up the hiddenStates entry removed just below.
            overlay.Changed -= OnOverlayChanged;
            overlays.Remove(overlay.Id);

            hiddenStates.Remove(overlay.Id);
            sources.Remove(overlay.Id);
            if (!overlay.IsEmpty)
            {
                OnMissed();
            }
        }

        private void OnOverlayChanged(object sender, EventArgs args)
        {
            var overlay = sender as ImageOverlay;
            // Missed fires only when emptiness actually flips, for example from false to true, not
            // on every Changed event.
            if (overlay.IsEmpty != hiddenStates[overlay.Id])
            {
                hiddenStates[overlay.Id] = overlay.IsEmpty;
                OnMissed();
            }
        }


        private void OnMissed()
        {
            Action handler = Missed;
            if (handler != null)
            {
                handler.Invoke();
            }
        }


        private IDocumentState document;

        private Dictionary<EventRunner.ObjectId, ImageOverlay> overlays;
        private Dictionary<EventRunner.ObjectId, bool> hiddenStates;
        private Dictionary<EventRunner.ObjectId, IRenderable> sources;
    }
}
