/*
 * Presents one coverage area as a grid node whose only tool is a hover handler that highlights the
 * area. The constructor checks its inputs, asks the hover handler factory for a handler bound to
 * the area and the shared highlighted holder, and lists that handler in Tools. Id is an ObjectId
 * made once per instance. Level follows the layer info on each read, IsEnabled is fixed at true,
 * and Children starts empty.
 */
using System;
using System.Collections.Generic;
using S4.Core;
using Geometry;
using s4dtd;
namespace Licensing
{
     internal class CoverageAreaViewModel : ISession2, IGridNode, IDisposable
     {
          private readonly DisposableResource hoverHandler;
          private readonly IIntMap layerInfo;
          public event Action< IGridNode> Changed;
          public event Action< IGridNode> ToolsChanged;
          public event Action< IGridNode> EnabledChanged;
          public event Action< IGridNode> LevelChanged;
          public event Action< IGridNode> Updated;
          public event Action< IGridNode, System.Collections.Generic.ICollection<IGridNode>> ChildrenAdded;
          public event Action< IGridNode, System.Collections.Generic.ICollection<IGridNode>> ChildrenRemoved;
          private readonly System.Collections.Generic.List<ICellBehavior> handles = new System.Collections.Generic.List<ICellBehavior>();
          private readonly System.Collections.Generic.List<IGridNode> children = new System.Collections.Generic.List<IGridNode>();
          /// <summary>
          /// Created once per instance, so Id returns the same object on every read.
          /// </summary>
          private readonly ObjectId bounds = new ObjectId();
          /// <summary>
          /// A fresh layout engine per view model, returned as is by Layout.
          /// </summary>
          private readonly LayoutEngine transform = new LayoutEngine();
          public CoverageAreaViewModel( IVoiceHandle coverageArea, IValueHolder3 highlightedCoverageArea, IIntMap layerInfo, ILayoutEngine hoverHandlerFactory)
          {
               if( coverageArea == null)
                    throw new System.ArgumentNullException( "coverageArea");
               if( highlightedCoverageArea == null)
                    throw new System.ArgumentNullException( "highlightedCoverageArea");
               if( layerInfo == null)
                    throw new System.ArgumentNullException( "layerInfo");
               if( hoverHandlerFactory == null)
                    throw new System.ArgumentNullException( "coverageAreaEditHanndleFactory");
               this.layerInfo = layerInfo;
               // The handler is both kept for disposal and listed in Tools, so the grid and
               // Dispose see the same instance.
               this.hoverHandler = hoverHandlerFactory.CreateHoverHandler(  coverageArea, highlightedCoverageArea);
               this.handles.Add( this.hoverHandler);
          }
          public ObjectId Id
          {
               get
               {
                    return this.bounds;
               }
          }
          public int Level
          {
               get
               {
                    // Read on every access, so the level tracks whatever the layer info reports at
                    // that time.
                    return this.layerInfo.Dimension9;
               }
          }
          public bool IsEnabled
          {
               get
               {
                    return true;
               }
          }
          public System.Collections.Generic.ICollection<ICellBehavior> Tools
          {
               get
               {
                    // Returns the live list rather than a copy; it holds just the hover handler
                    // added in the constructor.
                    return this.handles;
               }
          }
          public LayoutEngine Layout
          {
               get
               {
                    return this.transform;
               }
          }
          public System.Collections.Generic.ICollection<IGridNode> Children
          {
               get
               {
                    return this.children;
               }
          }
          public void Dispose()
          {
               // Disposal is passed only to the hover handler created in the constructor.
               this.hoverHandler.Dispose();
          }
     }
}
