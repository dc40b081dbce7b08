/*
 * Groups all visuals of one audience zone into two sets: those shown while the zone is the
 * selected object and those shown otherwise. The constructor builds the zone-wide visuals from the
 * factories. It then runs OnAreasAdded with the zone's current members, which creates one selected
 * and one unselected visual per area, applies the selection state and fills the Children list.
 * Later additions, removals and selection changes arrive through the subscribed events, and
 * UpdateSelection resumes one set and suspends the other. Dispose detaches the handlers and
 * disposes every visual in both sets.
 */
using System.Linq;

namespace Licensing
{
    internal class AudienceZoneVisuals : s4dtd.VisualBase, IBackground, s4dtg.IChartElement, System.IDisposable
    {
        private readonly IItemPairFinder audienceAreaInSelectedZoneVisuFactory;

        private readonly IItemSearch audienceAreaInUnselectedZoneVisuFactory;

        private readonly IGroupNode2 audienceZone;

        private readonly IAltItemSelector brokenCrossingRulesVisuFactory;

        private readonly IFirstItemSelector profileOfSelectedZoneVisuFactory;

        private readonly IPrimaryItemSelector profileOfUnselectedZoneVisuFactory;

        private readonly IItemFinder2 referencePointVisuFactory;

        /// <summary>
        /// Its Value is compared with the zone's Tag to decide which of the two sets is shown.
        /// </summary>
        private readonly IValueHolder3 selectedObject;

        /// <summary>
        /// Maps an area's Header to that area's visual in the selected set, so OnAreasRemoved can
        /// find the visual to dispose and drop. selectedZoneVisuals holds the same visual as well.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<EventRunner.ObjectId, IExtendedHandle> selectedZoneAreaVisuals = new System.Collections.Generic.Dictionary<EventRunner.ObjectId, IExtendedHandle>();

        private readonly System.Collections.Generic.Dictionary<EventRunner.ObjectId, IExtendedHandle> unselectedZoneAreaVisuals = new System.Collections.Generic.Dictionary<EventRunner.ObjectId, IExtendedHandle>();

        /// <summary>
        /// Flat list returned by Children; CollateVisuals rebuilds it from both sets instead of
        /// editing it in place.
        /// </summary>
        private readonly System.Collections.Generic.List<s4dtg.IChartElement> visuals = new System.Collections.Generic.List<s4dtg.IChartElement>();

        /// <summary>
        /// Holds the zone-wide visuals shown on selection plus one visual per area; UpdateSelection
        /// resumes or suspends them together.
        /// </summary>
        private readonly System.Collections.Generic.HashSet<IExtendedHandle> selectedZoneVisuals = new System.Collections.Generic.HashSet<IExtendedHandle>();

        /// <summary>
        /// Holds the unselected profile visual plus one visual per area.
        /// </summary>
        private readonly System.Collections.Generic.HashSet<IExtendedHandle> unselectedZoneVisuals = new System.Collections.Generic.HashSet<IExtendedHandle>();

        /// <summary>
        /// Each null argument throws ArgumentNullException naming that parameter before any handler
        /// is attached.
        /// </summary>
        public AudienceZoneVisuals(IGroupNode2 audienceZone, IValueHolder3 selectedObject, IFirstItemSelector profileOfSelectedZoneVisuFactory, IPrimaryItemSelector profileOfUnselectedZoneVisuFactory, IAltItemSelector brokenCrossingRulesVisuFactory, IItemSearch audienceAreaInUnselectedZoneVisuFactory, IItemPairFinder audienceAreaInSelectedZoneVisuFactory, IItemFinder2 referencePointVisuFactory)
        {
            if (audienceZone == null)
            {
                throw new System.ArgumentNullException("audienceZone");
            }
            if (selectedObject == null)
            {
                throw new System.ArgumentNullException("selectedObject");
            }
            if (profileOfSelectedZoneVisuFactory == null)
            {
                throw new System.ArgumentNullException("profileOfSelectedZoneVisuFactory");
            }
            if (profileOfUnselectedZoneVisuFactory == null)
            {
                throw new System.ArgumentNullException("profileOfUnselectedZoneVisuFactory");
            }
            if (brokenCrossingRulesVisuFactory == null)
            {
                throw new System.ArgumentNullException("brokenCrossingRulesVisuFactory");
            }
            if (audienceAreaInUnselectedZoneVisuFactory == null)
            {
                throw new System.ArgumentNullException("audienceAreaInUnselectedZoneVisuFactory");
            }
            if (audienceAreaInSelectedZoneVisuFactory == null)
            {
                throw new System.ArgumentNullException("audienceAreaInSelectedZoneVisuFactory");
            }
            if (referencePointVisuFactory == null)
            {
                throw new System.ArgumentNullException("referencePointVisuFactory");
            }
            this.audienceZone = audienceZone;
            this.audienceZone.ItemsAdded += new System.Action<System.Collections.Generic.IEnumerable<IEditableItem>>(this.OnAreasAdded);
            this.audienceZone.ItemsRemoved += new System.Action<System.Collections.Generic.IEnumerable<IEditableItem>>(this.OnAreasRemoved);
            this.selectedObject = selectedObject;
            this.selectedObject.ValueChanged += new System.Action<object>(this.OnSelectedObjectChanged);
            this.profileOfSelectedZoneVisuFactory = profileOfSelectedZoneVisuFactory;
            this.profileOfUnselectedZoneVisuFactory = profileOfUnselectedZoneVisuFactory;
            this.brokenCrossingRulesVisuFactory = brokenCrossingRulesVisuFactory;
            this.audienceAreaInUnselectedZoneVisuFactory = audienceAreaInUnselectedZoneVisuFactory;
            this.audienceAreaInSelectedZoneVisuFactory = audienceAreaInSelectedZoneVisuFactory;
            this.referencePointVisuFactory = referencePointVisuFactory;
            // The zone-wide visuals must exist before OnAreasAdded runs, because its
            // UpdateSelection and CollateVisuals calls are what set their suspended or resumed
            // state and put them into Children.
            this.AddBrokenCrossingRulesVisual();
            this.AddReferencePointVisual();
            this.AddProfileVisuals();
            // Runs even when Members is empty, so the zone-wide visuals still get their state and
            // are collated. Only area visuals are reported through OnChildrenAdded.
            this.OnAreasAdded((System.Collections.Generic.IEnumerable<IEditableItem>)this.audienceZone.Members);
        }
        /// <summary>
        /// Every handle in both sets is cast to IDisposable, so a handle that does not implement it
        /// throws InvalidCastException here. Children is not cleared.
        /// </summary>
        public void Dispose()
        {
            audienceZone.ItemsAdded -= new System.Action<System.Collections.Generic.IEnumerable<IEditableItem>>(this.OnAreasAdded);
            audienceZone.ItemsRemoved -= new System.Action<System.Collections.Generic.IEnumerable<IEditableItem>>(this.OnAreasRemoved);
            selectedObject.ValueChanged -= new System.Action<object>(this.OnSelectedObjectChanged);
            foreach (IExtendedHandle visual in unselectedZoneVisuals)
            {
                ((System.IDisposable)visual).Dispose();
            }
            foreach (IExtendedHandle visual in selectedZoneVisuals)
            {
                ((System.IDisposable)visual).Dispose();
            }
        }
        public override System.Collections.Generic.ICollection<s4dtg.IChartElement> Children
        {
            get
            {
                return visuals;
            }
        }
        private void AddBrokenCrossingRulesVisual()
        {
            selectedZoneVisuals.Add(brokenCrossingRulesVisuFactory.Create(audienceZone));
        }
        private void AddReferencePointVisual()
        {
            selectedZoneVisuals.Add(referencePointVisuFactory.Create(audienceZone.Options));
        }
        /// <summary>
        /// Among the zone-wide visuals, only the profile has a counterpart in the unselected set;
        /// the broken crossing rules visual and the reference point visual exist only in the
        /// selected set.
        /// </summary>
        private void AddProfileVisuals()
        {
            selectedZoneVisuals.Add(profileOfSelectedZoneVisuFactory.Create(audienceZone));
            unselectedZoneVisuals.Add(profileOfUnselectedZoneVisuFactory.Create(audienceZone));
        }
        /// <summary>
        /// (De)selects the profile and the areas it crosses.
        /// </summary>
        private void UpdateSelection()
        {
            // Both sets are touched on every call, so visuals created by OnAreasAdded in either
            // state are brought into line with the current selection.
            if (selectedObject.Value == audienceZone.Tag)
            {
                ResumeAll(this.selectedZoneVisuals);
                SuspendAll(this.unselectedZoneVisuals);
            }
            else
            {
                SuspendAll(this.selectedZoneVisuals);
                ResumeAll(this.unselectedZoneVisuals);
            }
        }

        /// <summary>
        /// Calls Resume on each handle in the set's enumeration order, which HashSet does not
        /// define.
        /// </summary>
        private static void ResumeAll(System.Collections.Generic.HashSet<IExtendedHandle> handles)
        {
            foreach (IExtendedHandle handle in handles)
            {
                handle.Resume();
            }
        }
        private static void SuspendAll(System.Collections.Generic.HashSet<IExtendedHandle> handles)
        {
            foreach (IExtendedHandle handle in handles)
            {
                handle.Suspend();
            }
        }
        /// <summary>
        /// Collates all visu elements into a single collection for visualization.
        /// </summary>
        private void CollateVisuals()
        {
            // Selected visuals come first, then unselected ones; the order within each set follows
            // HashSet enumeration and is not defined.
            visuals.Clear();
            visuals.AddRange((System.Collections.Generic.IEnumerable<s4dtg.IChartElement>)this.selectedZoneVisuals);
            visuals.AddRange((System.Collections.Generic.IEnumerable<s4dtg.IChartElement>)this.unselectedZoneVisuals);
        }
        /// <summary>
        /// Creates the visu elements for the added audience areas.
        /// </summary>
        private void OnAreasAdded(System.Collections.Generic.IEnumerable<IEditableItem> areas)
        {
            // Only the area visuals created in this call are collected for OnChildrenAdded; the
            // zone-wide visuals are not.
            System.Collections.Generic.List<s4dtg.IChartElement> added = new System.Collections.Generic.List<s4dtg.IChartElement>();
            foreach (IEditableItem area in areas)
            {
                IExtendedHandle selectedVisual = audienceAreaInSelectedZoneVisuFactory.Create(audienceZone.Options, area);
                IExtendedHandle unselectedVisual = audienceAreaInUnselectedZoneVisuFactory.Create(area, audienceZone.Body);
                added.Add((s4dtg.IChartElement)selectedVisual);
                added.Add((s4dtg.IChartElement)unselectedVisual);
                // Dictionary.Add throws ArgumentException if an area with the same Header was
                // already added. Earlier areas of the batch then stay registered but are neither
                // collated nor reported.
                selectedZoneAreaVisuals.Add(area.Header, selectedVisual);
                selectedZoneVisuals.Add(selectedVisual);
                unselectedZoneAreaVisuals.Add(area.Header, unselectedVisual);
                unselectedZoneVisuals.Add(unselectedVisual);
            }
            // Selection is applied before collating and notifying, so new visuals are already
            // resumed or suspended when listeners see them.
            UpdateSelection();
            CollateVisuals();
            base.OnChildrenAdded(added);
        }
        /// <summary>
        /// Removes the visu elements that handle the removed audience areas.
        /// </summary>
        /// <param name="areas"> The removed audience areas. </param>
        private void OnAreasRemoved(System.Collections.Generic.IEnumerable<IEditableItem> areas)
        {
            System.Collections.Generic.List<s4dtg.IChartElement> removed = new System.Collections.Generic.List<s4dtg.IChartElement>();
            // Each area's two visuals are disposed first, then listed for the removal notice, then
            // dropped from the sets and maps. The map entries are removed last because the earlier
            // lines look the visuals up by Header; an unknown Header throws KeyNotFoundException.
            foreach (IEditableItem area in areas)
            {
                ((System.IDisposable)selectedZoneAreaVisuals[area.Header]).Dispose();
                ((System.IDisposable)unselectedZoneAreaVisuals[area.Header]).Dispose();
                removed.Add((s4dtg.IChartElement)selectedZoneAreaVisuals[area.Header]);
                removed.Add((s4dtg.IChartElement)unselectedZoneAreaVisuals[area.Header]);
                selectedZoneVisuals.Remove(selectedZoneAreaVisuals[area.Header]);
                unselectedZoneVisuals.Remove(unselectedZoneAreaVisuals[area.Header]);
                selectedZoneAreaVisuals.Remove(area.Header);
                unselectedZoneAreaVisuals.Remove(area.Header);
            }
            // Children is rebuilt before listeners are told, so it no longer contains the removed
            // visuals during OnChildrenRemoved.
            CollateVisuals();
            base.OnChildrenRemoved(removed);
            foreach (IBackground background in removed.OfType<IBackground>())
            {
                ((System.IDisposable)background).Dispose();
            }
        }
        /// <summary>
        /// The passed value is ignored; UpdateSelection reads selectedObject.Value itself.
        /// </summary>
        private void OnSelectedObjectChanged(object value)
        {
            UpdateSelection();
        }
    }
}
