/*
 * Wraps a list of source items and a prediction as a level measure. Each read of Channels builds
 * one WeightingFilter for every key in the first item's Session Keys, all sharing the same sources
 * and prediction, and returns a single channel named after the first item's owner source. Summary
 * always throws NotImplementedException.
 */
using BRASATRA.ObjectModel.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Licensing
{
   internal class WeightingGroupObject : Agents.DataObject, s4siso.ILevelMeasure, Agents.IWorkItem
   {
      private readonly ISoundProject project;
      private readonly IList<ISoundSourceItem> sources;
      private readonly IMetrics metrics;

      public WeightingGroupObject(IList<ISoundSourceItem> sourceObjs, IMetrics prediction) : base(DataObjectType.StandardObject)
      {
         // Only the first item is checked for null, and its Session becomes the project whose keys
         // drive Channels.
         var obj = sourceObjs[0];
         if (obj == null)
            throw new System.NotImplementedException();

         sources = sourceObjs;
         metrics = prediction;
         project = obj.Session;
      }
      public IList<s4siso.SourceChannel> Channels
      {
         get
         {
            // New filters are built on every read, so two reads never return the same route
            // instances. A key that is not an ObjectId makes Cast throw.
            var substOptimPreds = new List<s4siso.ILevelRoute>(project.Keys.Cast<s4co.ObjectId>().Select(key => new WeightingFilter(sources, metrics, key)));
            return new List<s4siso.SourceChannel>
            {
               new s4siso.ChannelFactory().Create(substOptimPreds, sources[0].Owner.Source.Name)
            };
         }
      }

      public s4siso.SourceChannel Summary
      {
         get
         {
            throw new System.NotImplementedException();
         }
      }
   }
}
