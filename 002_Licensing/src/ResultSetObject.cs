/*
 * Holds a dictionary of optimized filters keyed by object id, along with a source id that is
 * created new for each instance. Both the getter and the setter copy the dictionary, so callers
 * never share this object's dictionary, though the filter objects themselves are shared.
 */
using S4.Core;
using S4.Core.Data;
using BRASATRA.ObjectModel.Interfaces;
using System.Collections.Generic;
using System.Numerics;

namespace Licensing
{
   internal class ResultSetObject : Agents.DataObject, s4siso.IOptimizationResults, Agents.IWorkItem
   {
      private Dictionary<s4co.ObjectId, s4siso.IOptimizedFilter> results = new Dictionary<s4co.ObjectId, s4siso.IOptimizedFilter>();
      private readonly s4co.ObjectId sourceId = new s4co.ObjectId();

      public ResultSetObject() : base(DataObjectType.DataObject)
      {
      }

      public s4co.ObjectId SourceId
      {
         get
         {
            return sourceId;
         }
      }
      public Dictionary<s4co.ObjectId, s4siso.IOptimizedFilter> Results
      {
         get
         {
            // Returns an empty copy until Results has been assigned, since the field starts
            // empty.
            return new Dictionary<s4co.ObjectId, s4siso.IOptimizedFilter>(results);
         }
         set
         {
            // Assigning null throws from the Dictionary copy constructor.
            results = new Dictionary<s4co.ObjectId, s4siso.IOptimizedFilter>(value);
         }
      }
   }
}
