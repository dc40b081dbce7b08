/*
 * Keeps one grid node per executable item in a dictionary and mirrors those nodes into the visual
 * collection. The constructor first handles the items already in the series, then subscribes to
 * later additions and removals. Each added item gets a node from the path factory, but nodes reach
 * the visuals only while IsVisible is true. Toggling IsVisible adds or removes every stored node
 * at once, so nodes made while hidden appear when it is turned back on.
 */
using System.Collections.Generic;
using System.Linq;
using s4dtd;
namespace Licensing
{
     internal class CoverageGroupManager : IEnabledFlag
     {
          private readonly IVisualCollection visuals;
          private readonly IObservableSeries<IExecutableNode> items;
          private readonly IPathFactory pathFactory;
          private bool isVisible = true;
          private readonly System.Collections.Generic.Dictionary<IExecutableNode, IGridNode> nodes = new Dictionary<IExecutableNode, IGridNode>();
          public CoverageGroupManager(IVisualCollection visuals, IObservableSeries<IExecutableNode> items, IPathFactory pathFactory){ this.visuals = visuals; this.items = items; this.pathFactory = pathFactory; OnItemsAdded(this.items.Items); this.items.ItemsAdded += OnItemsAdded; this.items.ItemsRemoved += OnItemsRemoved;}
          private void OnItemsRemoved( IEnumerable<IExecutableNode> removedItems)
          {
               // Nodes are looked up and collected before the dictionary entries are removed; an
               // item that was never added throws KeyNotFoundException here.
               List<IGridNode> removedNodes = removedItems.Select(GetNode).ToList();
               visuals.RemoveNodes( removedNodes.Select(node=>node.Id));
               foreach( var item in removedItems)
               {
                    nodes.Remove( item);
               }
          }
          private void OnItemsAdded( IEnumerable<IExecutableNode> addedItems)
          {
               System.Collections.Generic.List<IGridNode> addedNodes = new List< IGridNode>();
               foreach( var item in addedItems)
               {
                    var node = pathFactory.CreateCalculator ( item, visuals.Context);
                    // Dictionary.Add throws on an item that is already present, so each item may
                    // be added only once until it is removed.
                    nodes.Add( item, node);
                    addedNodes.Add(node);
               }
               if( addedNodes.Any() && isVisible)
               {
                    visuals.AddNodes( addedNodes);
               }
          }
          public bool IsVisible
          {
               get
               {
                    return isVisible;
               }
               set
               {
                    // Setting the same value does nothing, which keeps the same nodes from being
                    // added to the visuals twice.
                    if( isVisible ==  value)
                         return;
                    isVisible = value;
                    if( isVisible)
                    {
                         visuals.AddNodes( nodes.Values);
                    }
                    else
                    {
                         visuals.RemoveNodes( nodes.Values.Select( node => node.Id));
                    }
               }
          }
          private IGridNode GetNode(IExecutableNode item)
          {
               return nodes[item];
          }
     }
}
