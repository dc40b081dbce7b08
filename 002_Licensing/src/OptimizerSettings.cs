/*
 * Stores optimizer parameters, an ordered list of per-area target infos, the active receiver index
 * and a map from area identifier strings to target infos, and writes them to and reads them from a
 * keyed data store. Save and Load use the same four sub-keys under the caller's key. ApplyModel
 * rebuilds the target-info list from the document's zones, reusing entries found through the
 * identifier map and falling back to name matching when the map is empty. CopyFrom makes copies of
 * the target infos and points the identifier map at those copies. RegisterSettings hands the store
 * a factory whose instances are only filled in by Load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S4.Core;
using S4.Core.Data;
using BRASATRA.Focus.Model;
using BRASATRA.ObjectModel.Interfaces;
using Signals;
using Geometry;
using System.Numerics;

namespace Licensing
{
   internal class OptimizerSettings : s4lo.IPersistable, s4lo.IColorDescribable, s4lo.IColorPersistable, s4lo.IColorWriter
   {
      private const string SettingsTypeName = "S4.Focus.Model.Optimizer.OptimizerSettings";
      private s4siso.OptimizationParameters parameters;
      private ReceiverAreaTargetInfos targetInfos;
      private int activeIndex;
      private readonly s4co.ObjectId id = new s4co.ObjectId();
      private Dictionary<string, ReceiverAreaTargetInfo> targetInfoByGuid = new Dictionary<string, ReceiverAreaTargetInfo>();
      private static readonly s4lo.FormatVersion DataVersion = new s4lo.FormatVersion(1, 0);
      /// <summary>
      /// These sub-keys are appended to the key the caller passes to Save and Load, so changing any
      /// of them stops previously saved data from being found.
      /// </summary>
      private const string ParametersKey = "S";
      private const string TargetInfosKey = "T";
      private const string ActiveIndexKey = "R";
      private const string GuidToTargetInfoKey = "GuidToTI";


      public OptimizerSettings()
      {
         this.parameters = new s4siso.OptimizationParameters();
         this.targetInfos = new ReceiverAreaTargetInfos();
         this.activeIndex = -1;
      }


      /// <summary>
      /// Leaves parameters and targetInfos null; CreateEmpty uses it, and Load must then assign
      /// them before any other member touches them.
      /// </summary>
      private OptimizerSettings(bool empty)
      {
      }

      public OptimizerSettings(OptimizerSettings source)
      {
         // Fresh containers are needed because CopyFrom copies into the existing parameters object
         // and replaces the contents of targetInfos rather than assigning new ones.
         targetInfos = new ReceiverAreaTargetInfos();
         this.parameters = new s4siso.OptimizationParameters();
         this.CopyFrom(source);
      }

      public s4siso.OptimizationParameters Parameters
      {
         get
         {
            return this.parameters;
         }
      }

      public ReceiverAreaTargetInfos TargetInfos
      {
         get
         {
            return this.targetInfos;
         }
      }

      public int ActiveIndex
      {
         get
         {
            return activeIndex;
         }
         set
         {
            activeIndex = value;
         }
      }

      public s4co.ObjectId Id
      {
         get
         {
            return id;
         }
      }

      public string SerializationName
      {
         get
         {
            return SettingsTypeName;
         }
      }

      public s4lo.FormatVersion Descriptor
      {
         get
         {
            return DataVersion;
         }
      }

      public void Load(s4lo.IDataStore reader, s4lo.KeyPath key, s4lo.LoadState context)
      {
         this.parameters = (s4siso.OptimizationParameters)s4lo.ColorServices.Read(reader, key + ParametersKey, context);
         this.targetInfos = (ReceiverAreaTargetInfos)s4lo.ColorServices.Read(reader, key + TargetInfosKey, context);
         reader.Read(key + ActiveIndexKey, out this.activeIndex, 0);

         s4lo.KeyPath guidKey = key + GuidToTargetInfoKey;
         // When saved data has no map entry, targetInfoByGuid stays as it was (empty on a new
         // instance), and ApplyModel then rebuilds it by name.
         if (s4lo.ColorServices.Contains(reader, guidKey))
            this.targetInfoByGuid = s4lo.ColorServices.Read<ReceiverAreaTargetInfo>(reader, guidKey, context);
      }

      public void Save(s4lo.IDataStore writer, s4lo.KeyPath key, s4lo.SaveState context)
      {
         s4lo.ColorServices.Write(this.parameters, writer, key + ParametersKey, context);
         s4lo.ColorServices.Write(this.targetInfos, writer, key + TargetInfosKey, context);
         writer.Write(key + ActiveIndexKey, this.activeIndex);
         s4lo.ColorServices.Write(targetInfoByGuid, writer, key + GuidToTargetInfoKey, context);
      }

      public void ApplyModel(IDocumentState model)
      {
         // An empty map with a non-empty list means the data predates identifier mapping, so
         // entries are first matched by their display names.
         if (targetInfoByGuid.Count == 0 && targetInfos.TargetInfos.Count > 0)
         {
            MapTargetInfosByName(model); //To support optmizer configs made before the GuidToTI feature was added.
         }

         List<ReceiverAreaTargetInfo> infos = new List<ReceiverAreaTargetInfo>();
         foreach (AudienceZone zone in model.AudienceZones)
         {
            // Names are the zone geometry's string form, " - ", then the area label, and
            // MapTargetInfosByName builds them the same way so that the two can match.
            string prefix = zone.Geometry + " - ";
            foreach (IShapeModel shape in zone.Geometry.Areas)
            {
               string name = prefix + shape.Label;
               ReceiverAreaTargetInfo existing;
               // A known area keeps its existing target info and only takes the current name, so a
               // relabelled area keeps its settings. Map entries for areas that are no longer in
               // the model stay in the map but drop out of the list.
               if (targetInfoByGuid.TryGetValue(shape.Identifier.ToString(), out existing))
               {
                  existing.Name = name;
                  infos.Add(existing);
               }
               else
               {
                  ReceiverAreaTargetInfo created = new ReceiverAreaTargetInfo(name);
                  infos.Add(created);
                  // New entries are added to the map so that the next ApplyModel reuses them
                  // instead of creating them again.
                  targetInfoByGuid[shape.Identifier.ToString()] = created;
               }
            }
         }

         this.targetInfos.SetTargetInfos(infos);
      }

      private void MapTargetInfosByName(IDocumentState model)
      {
         string prefix;
         foreach (AudienceZone zone in model.AudienceZones)
         {
            prefix = zone.Geometry + " - ";
            foreach (IShapeModel shape in zone.Geometry.Areas)
            {
               string name = prefix + shape.Label;
               // Takes the first info with an equal name, so two areas with the same name both map
               // to that one info. Entries that are not ReceiverAreaTargetInfo become null under
               // the as cast and are skipped.
               ReceiverAreaTargetInfo match = this.targetInfos.TargetInfos.FirstOrDefault(info => info.Name == name) as ReceiverAreaTargetInfo;
               if(match != null)
                  targetInfoByGuid[shape.Identifier.ToString()] = match;
            }
         }
      }

      public void CopyFrom(OptimizerSettings source)
      {
         this.parameters.CopyFrom(source.parameters);
         targetInfoByGuid.Clear();
         List<ReceiverAreaTargetInfo> copies = new List<ReceiverAreaTargetInfo>();
         foreach (ReceiverAreaTargetInfo original in source.targetInfos.TargetInfos)
         {
            ReceiverAreaTargetInfo copy = new ReceiverAreaTargetInfo(original);
            copies.Add(copy);
            // Scans the whole source map for each original, so every identifier that pointed at
            // the original now points at its copy. Map entries whose value is not in the source
            // list are not carried over.
            foreach (KeyValuePair<string, ReceiverAreaTargetInfo> pair in source.targetInfoByGuid)
            {
               if (pair.Value == original)
               {
                  targetInfoByGuid[pair.Key] = copy;
               }
            }
         }

         this.targetInfos.SetTargetInfos(copies);
         // The active index is copied as it is and is not checked against the copied list.
         activeIndex = source.activeIndex;
      }

      internal static void RegisterSettings()
      {
         // Registers the factory under the same name and version that SerializationName and
         // Descriptor report.
         s4lo.ColorServices.Register(SettingsTypeName, DataVersion, CreateEmpty);
      }

      private static s4lo.IPersistable CreateEmpty()
      {
         return new OptimizerSettings(false);
      }
   }
}
