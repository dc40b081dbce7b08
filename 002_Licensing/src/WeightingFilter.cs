/*
 * Builds one route with a weight of 1 at every point of a transfer function, sized from the
 * prediction's MinimumPoint. The route has one source orientation made from the first source item
 * and carries the id given to the constructor. Only the first source item is used; a null first
 * item throws NotImplementedException.
 */
using
System.Collections.Generic;


using Signals;

namespace Licensing
{
   internal class WeightingFilter : s4siso.ILevelRoute
   {
      private readonly s4si.TransferFunction weights;
      private IList<s4siso.IReceiverOrientation> sources;
      private readonly s4co.ObjectId identifier;

      public WeightingFilter(IList<ISoundSourceItem> sourceObjs, IMetrics prediction, s4co.ObjectId id)
      {
         sources = new List<s4siso.IReceiverOrientation>();
         identifier = id;

         var inc = prediction.MinimumPoint;
         // The function's length is set by the prediction's MinimumPoint, and the loop below fills
         // every point.
         weights = new s4si.TransferFunction(inc);

         // Set all (model) inputs to one
         for (int i = 0; i < weights.Length; i++)
         {
            weights[i] = 1;
         }

         // Further source items are ignored, and an empty list fails at the indexer.
         var line = sourceObjs[0];
         if (line == null)
            throw new System.NotImplementedException();

         var source = new ReceiverOrientation(line);

         sources.Add(source);
      }

     

      public s4si.TransferFunction Weights
      {
         get
         {
            return this.weights;
         }
      }

      public IList<s4siso.IReceiverOrientation> Sources
      {
         get
         {
            return sources;
         }
         set
         {
            // The setter stores a copy of the assigned list.
            sources = new List<s4siso.IReceiverOrientation>(value);
         }
      }

      public s4co.ObjectId Identifier
      {
         get
         {
            return identifier;
         }
      }
   }
}
