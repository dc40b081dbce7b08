/*
 * Keeps one IGroupNode2 per audience zone, keyed by the zone, and mirrors the zone manager's
 * membership. Each addition or removal raises ItemsAdded or ItemsRemoved with a one-element
 * sequence. Summary always reports Stopped, and Refresh does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Licensing
{
    internal class NodeRegistry : IObservableSeries<IGroupNode2>
    {
        public NodeRegistry(IDocumentState documentState)
        {
            nodes = new Dictionary<AudienceZone, IGroupNode2>();
            document = documentState;
            document.AudienceZoneManager.MembershipChanged += Children_Added_handler;
            // Adds nodes for the zones already present; no outside code can have subscribed to
            // ItemsAdded yet, so these additions reach no listener.
            Children_Added_handler();
        }

        public event Action<IEnumerable<IGroupNode2>> ItemsAdded;


        public event Action<IEnumerable<IGroupNode2>> ItemsRemoved;


        public IEnumerable<IGroupNode2> Items
        {
            get
            {
                return nodes.Values;
            }
        }


        public PlaybackState2 Summary
        {
            get
            {
                return PlaybackState2.Stopped;
            }
        }


        public void Refresh()
        {
        }

        private readonly IDocumentState document;
        private readonly Dictionary<AudienceZone, IGroupNode2> nodes;


        private void Children_Added_handler(object sender, FlagAndTarget args)
        {
            if (args.IsEnabled)
            {
                Children_Added_handler(args.Target);
                return;
            }

            // The indexer throws KeyNotFoundException for a disabled zone that was never
            // registered, and removal happens only after the lookup succeeds.
            IGroupNode2 removedNode = nodes[args.Target];
            nodes.Remove(args.Target);
            OnChildrenRemoved(Enumerable.Repeat(removedNode, 1));
        }

        private void Children_Added_handler()
        {
            foreach (AudienceZone zone in document.AudienceZoneManager.Strokes)
            {
                Children_Added_handler(zone);
            }
        }

        private void Children_Added_handler(AudienceZone zone)
        {
            IGroupNode2 addedNode = new NodeFromLink(zone);
            // Dictionary.Add throws ArgumentException if the same zone is added twice, before any
            // event is raised.
            nodes.Add(zone, addedNode);
            OnChildrenAdded(Enumerable.Repeat(addedNode, 1));
        }

        private void OnChildrenAdded(IEnumerable<IGroupNode2> addedNodes)
        {
            // The local copy keeps the null check and the call on the same subscriber list.
            Action<IEnumerable<IGroupNode2>> handler = ItemsAdded;
            if (handler != null)
            {
                handler.Invoke(addedNodes);
            }
        }

        private void OnChildrenRemoved(IEnumerable<IGroupNode2> removedNodes)
        {
            Action<IEnumerable<IGroupNode2>> handler = ItemsRemoved;
            if (handler != null)
            {
                handler.Invoke(removedNodes);
            }
        }
    }
}
