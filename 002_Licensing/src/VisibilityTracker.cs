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

            document.AudienceZoneManager.ZonesChanged += OnZonesChanged;
            document.SectionPlaneManager.ElementsChanged += OnElementsChanged;

            foreach (AudienceZone isolatedpoint in document.AudienceZoneManager.Zones)
            {
                AddOverlay(isolatedpoint.Geometry);
            }

            foreach (LineElement rayitem in document.SectionPlaneManager.Elements)
            {
                AddOverlay(rayitem.Direction);
            }
        }


        public bool TryHit(object target, out IRenderable source)
        {
            ImageOverlay overlay;
            if (!TryFindOverlay(target, out overlay))
            {
                source = null;
                return false;
            }

            // Uses the cached flag, which OnOverlayChanged keeps in step with the overlay.
            if (hiddenStates[overlay.Id])
            {
                source = null;
                return false;
            }

            source = sources[overlay.Id];
            return true;
        }


        /// <summary>
        /// Raised whenever the set of visible overlays may have changed: a visible overlay added or
        /// removed, or a hidden flag flipped.
        /// </summary>
        public event Action Missed;



        private bool TryFindOverlay(object target, out ImageOverlay overlay)
        {
            // Matches by reference; a zone takes precedence over an element when both lists hold
            // the target.
            List<AudienceZone> matchingZones = document.AudienceZoneManager.Zones.FindAll(zone => zone == target);
            List<LineElement> matchingElements = document.SectionPlaneManager.Elements.FindAll(element => element == target);

            if (matchingZones.Count == 0 && matchingElements.Count == 0)
            {
                overlay = null;
                return false;
            }

            if (matchingZones.Count > 0)
            {
                overlay = matchingZones.First().Geometry;
            }
            else
            {
                overlay = matchingElements.First().Direction;
            }

            return true;
        }

        private void OnZonesChanged(object sender, FlagAndTarget args)
        {
            if (args.IsEnabled)
            {
                AddOverlay(args.Target.Geometry);
                return;
            }

            RemoveOverlay(args.Target.Geometry);
        }

        private void OnElementsChanged(object sender, ChangeState args)
        {
            if (args.IsAdded)
            {
                AddOverlay(args.Element.Direction);
                return;
            }

            RemoveOverlay(args.Element.Direction);
        }

        private void AddOverlay(ImageOverlay overlay)
        {
            overlay.Changed += OnOverlayChanged;
            // Ids must be unique across zones and elements, since all three dictionaries share one
            // key space and Add throws on a repeat.
            overlays.Add(overlay.Id, overlay);

            hiddenStates.Add(overlay.Id, overlay.IsHidden);
            sources.Add(overlay.Id, new ImageSource(overlay));
            if (!overlay.IsHidden)
            {
                // Adding a hidden overlay changes nothing hit-testable, so no event is raised.
                OnMissed();
            }
        }

        private void RemoveOverlay(ImageOverlay overlay)
        {
            // Unsubscribing stops a removed overlay from reaching the dictionaries through
            // OnOverlayChanged.
            overlay.Changed -= OnOverlayChanged;
            overlays.Remove(overlay.Id);

            hiddenStates.Remove(overlay.Id);
            sources.Remove(overlay.Id);
            if (!overlay.IsHidden)
            {
                OnMissed();
            }
        }

        private void OnOverlayChanged(object sender, EventArgs args)
        {
            var overlay = sender as ImageOverlay;
            // Only a change of the hidden flag matters; other overlay changes raise nothing.
            if (overlay.IsHidden != hiddenStates[overlay.Id])
            {
                hiddenStates[overlay.Id] = overlay.IsHidden;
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
