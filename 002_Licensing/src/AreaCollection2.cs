using BRASATRA.ObjectModel.Interfaces;
using System.Collections.Generic;

namespace Licensing
{
   /// <summary>
   /// Thread-safe list of display areas; readers get copies taken under the lock.
   /// </summary>
   internal class AreaCollection2 : Agents.DataObject, s4siso.ILevelResult, Agents.IWorkItem
   {
      private List<ShapeArea> areas = new List<ShapeArea>();
      private readonly object syncRoot = new object();

      public AreaCollection2() : base(DataObjectType.AsyncStream) { }

      public void Rebuild(
         IList<AudienceZone> zones)
      {
         lock (syncRoot)
         {
            // Clearing and refilling happen under one lock so readers never see a half-built list.
            areas.Clear();
            for (int i = 0; i < zones.Count; i++)
            {
               for (int j = 0; j < zones[i].Geometry.Areas.Count; j++)
                  areas.Add(new ShapeArea(zones[i], zones[i].Geometry.Areas[j]));
            }
         }
         // Notification is raised outside the lock so handlers can read Items without blocking.
         Pause();
      }

      public IList<s4siso.IShapeArea> Items
      {
         get
         {
            lock (syncRoot)
            {
               return new List<s4siso.IShapeArea>(areas);
            }
         }
      }

      /// <summary>
      ///   Set the Areas
      /// </summary>
      /// <param name="newAreas">Areas</param>
      public void SetAreas(List<ShapeArea> newAreas)
      {
         lock (syncRoot)
         {
            // The caller's list is copied, so later changes by the caller do not show
            // through.
            areas = new List<ShapeArea>(newAreas);
         }

         Pause();
         RaisePropertyChanged("Areas");
      }

      /// <summary>
      ///   Get the list of Areas
      /// </summary>
      /// <returns>Copy of the internal Areas field</returns>
      public List<ShapeArea> GetAreas()
      {
         lock (syncRoot)
         {
            return new List<ShapeArea>(areas);
         }
      }
   }
}
