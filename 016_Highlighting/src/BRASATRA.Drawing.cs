using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.IO;
using System.Linq;

namespace Highlighting
{
   public interface IHighlightFactory
   {
      s4dgi.Brush CreateTriColor(
         Color firstColor,
         Color secondColor,
         Color thirdColor,
         int count
      );

      s4dgi.Brush CreateSolid(Color color);
      s4dgi.Brush CreateShaded(Color color, ShadeStyle style);
      s4dgi.Brush CreatePlain(Color color);
      s4dgi.Brush CreateOutlined(Color color);
   }

   public enum ShadeStyle
   {
      Flat,
      Raised,
      Sunken,
      Inset,
      Outset
   }

   internal static class BuildInfo
   {
      internal const string Version = "3.1.310.3249";
      internal const string Suffix = "";

      internal const string BuildYear = "2025";
      internal const string BuildMonth = "11";
      internal const string BuildDay = "25";
   }


   public interface IColorSpaceConverter
   {
      s4co.Point3D ToVector(ProjectedPoint _value, s4co.Point3D _from,
         double _largeValue, double _mediumValue, double _smallValue);

      ProjectedPoint ToColorSpace(
         s4co.Point3D _value, s4co.Point3D _from, double _largeValue,
         double _mediumValue, double _smallValue);
   }

   public interface IConverterProvider
   {
      IColorSpaceConverter GetConverter();
   }

   public enum HighlightState
   {
      None,
      Highlighted,
      Selected,
      HighlightSelected,
      Locked,
      Hidden
   }


   /// <summary>
   ///    Interface to be implemented by highlight color sources.
   /// </summary>
   public interface IHighlightColorSource : s4lo.IPersistable, s4lo.IColorDescribable, s4lo.IColorPersistable, s4lo.IColorWriter
   {
      /// <summary>
      ///    Return the color of a given highlight state.
      /// </summary>
      /// <param name="state">
      ///    Highlight state.
      /// </param>
      /// <param name="position">
      ///    Position within the gradient.
      /// </param>
      /// <returns>
      ///    Color for the given highlight state.
      /// </returns>
      Color GetColor(HighlightState state, double position);
   }

   /// <summary>
   ///    Class representing a nop highlight strategy.
   /// </summary>
   public class NopHighlightStrategy : IHighlightStrategy
   {
      /// <summary>
      /// Type name written for serialization. Changing it breaks loading of already-saved data.
      /// </summary>
      public const string StrategyTypeName = "BRASATRA.Drawing.NopHighlightStrategy";

      /// <summary>
      ///    Return the color of a given highlight state.
      /// </summary>
      /// <param name="state">
      ///    Highlight state.
      /// </param>
      /// <returns>
      ///    Color for the given highlight state.
      /// </returns>
      // ReSharper disable once UnusedParameter.Global
      public Color Apply(Color color, HighlightState state) => color;

      /// <summary>
      ///    Id for fast determination of instances for persistency.
      /// </summary>
      public s4co.ObjectId Id => identity;


      /// <summary>
      ///    Initialize instance after construction.
      /// </summary>
      public void Load(
         s4lo.IDataStore store, s4lo.KeyPath path,
         s4lo.LoadState context)
      {
      }

      /// <summary>
      ///    Save instance into data store.
      /// </summary>
      public void Save(
         s4lo.IDataStore store, s4lo.KeyPath path,
         s4lo.SaveState context)
      {
      }

      /// <summary>
      ///    Typename for serialization support.
      /// </summary>
      public string SerializationName => StrategyTypeName;

      /// <summary>
      ///    Version number for serialization support.
      /// </summary>
      public s4lo.FormatVersion Descriptor => DefaultVersion;

      private readonly s4co.ObjectId identity = new s4co.ObjectId();

      public static readonly s4lo.FormatVersion DefaultVersion = new s4lo.FormatVersion(1, 0);
   }

   /// <summary>
   ///    A linear color gradient.
   /// </summary>
   public class LinearGradient : IGradient
   {
      private const string ColorTableKey = "_colorTable";
      private const string LengthKey = "_length";
      private const string ValueKey = "_value";
      private const string AlphaKey = "_a";
      private const string RedKey = "_r";
      private const string GreenKey = "_g";
      private const string BlueKey = "_b";
      private const string ItemKey = "Item";

      /// <summary>
      /// Type name written for serialization. Changing it breaks loading of already-saved data.
      /// </summary>
      public const string LinearTypeName = "BRASATRA.Drawing.LinearGradient";

      private ColorStop[] colorTable;

      private readonly s4co.ObjectId identity = new s4co.ObjectId();

      /// <summary>
      ///    Construct and initialize instance.
      /// </summary>
      public LinearGradient(
         IEnumerable<Tuple<double, Color>> colors)
      {
         // Orders the stops by position. A duplicate position throws ArgumentException from Add.
         var sortedColors = new SortedDictionary<double, Color>();
         foreach (var color in colors)
         {
            sortedColors.Add(color.Item1, color.Item2);
         }

         // With no input colors, colorTable stays null, and a later ColorAt fails.
         if (sortedColors.Count > 0)
         {
            // Pads the ends so the table always spans 0 to 1. A single stop becomes a flat
            // gradient, as the placeholder below shows with its one stop at 0.5.
            if (sortedColors.First().Key > 0)
            {
               sortedColors.Add(0, sortedColors.First().Value);
            }

            if (sortedColors.Last().Key < 1)
            {
               sortedColors.Add(1, sortedColors.Last().Value);
            }

            colorTable = new ColorStop[sortedColors.Count];
            var index = 0;
            foreach (var entry in sortedColors)
            {
               colorTable[index].Position = entry.Key;
               colorTable[index].Alpha = entry.Value.A;
               colorTable[index].Red = entry.Value.R;
               colorTable[index].Green = entry.Value.G;
               colorTable[index].Blue = entry.Value.B;
               ++index;
            }
         }
      }

      /// <summary>
      ///    Id for fast determination of instances for persistency.
      /// </summary>
      public s4co.ObjectId Id
      {
         get
         {
            return identity;
         }
      }

      /// <summary>
      ///    Typename for serialization support.
      /// </summary>
      public string SerializationName
      {
         get
         {
            return LinearTypeName;
         }
      }

      /// <summary>
      ///    Version number for serialization support.
      /// </summary>
      public s4lo.FormatVersion Descriptor
      {
         get
         {
            return DefaultVersion;
         }
      }

      public Color ColorAt(double position)
      {
         var count = colorTable.Count();
         // Positions outside 0 to 1 clamp to the first or last stop rather than extrapolating.
         if (position < 0)
         {
            return Color.FromArgb(colorTable[0].Alpha, colorTable[0].Red,
               colorTable[0].Green, colorTable[0].Blue);
         }

         if (position > 1)
         {
            return Color.FromArgb(colorTable[count - 1].Alpha,
               colorTable[count - 1].Red, colorTable[count - 1].Green,
               colorTable[count - 1].Blue);
         }

         // Initial guess scales position into the table, so evenly spaced stops start near the
         // right segment. For example, with 5 stops and position 0.5, the index is (int)(0.5 *
         // 0.999 * 4) = 1. The 0.999 factor keeps position 1.0 from landing on the last stop,
         // which would leave no index + 1.
         var index = (int)(position * 0.999 * (count - 1));
         // The step size shrinks toward both ends, because a guess near 0 or 1 is already close to
         // its segment. For example, with 20 stops and position 0.5, distance is 0.125 and the
         // first step is (int)(20 * 0.125) = 2.
         var distance = position > 0.5 ? 1 - position : position;
         distance *= 0.25;
         var step = Math.Max(1, (int)(count * distance));

         // Search loop. It moves left while the stop at index lies past position and right while
         // the next stop lies before it, halving the step each time but never below 1. It stops at
         // the first index where Position[index] <= position <= Position[index + 1]. The table
         // must be sorted by position and cover 0 to 1, or the index can leave the array.
         while (true)
         {
            if (colorTable[index].Position > position)
            {
               index -= step;
               step = Math.Max(1, step >> 1);
            }

            else if (colorTable[index + 1].Position < position)
            {
               index += step;
               step = Math.Max(1, step >> 1);
            }

            else
            {
               // Found left boundary
               break;
            }
         }

         // Fraction of the way through the segment. Two stops with equal positions would divide by
         // zero. The constructor cannot create them because a SortedDictionary rejects duplicate
         // keys, but a loaded table is not checked.
         var fraction =
            (position - colorTable[index].Position) / (
               colorTable[index + 1].Position - colorTable[index].Position);
         // Scales the channel difference, then rounds to the nearest integer. For example, going
         // from 10 to 20 at fraction 0.5 gives 10 + (int)Math.Round(0.5 * 10) = 15. Rising and
         // falling channels both reach the end stop.
         var alpha = (byte)(colorTable[index].Alpha + (int)Math.Round(
                                    fraction * (colorTable[index + 1].Alpha -
                                                colorTable[index].Alpha)
                                 ));

         var red = (byte)(colorTable[index].Red + (int)Math.Round(
                                    fraction * (colorTable[index + 1].Red -
                                                colorTable[index].Red)
                                 ));

         var green = (byte)(colorTable[index].Green + (int)Math.Round(
                                    fraction * (colorTable[index + 1].Green -
                                                colorTable[index].Green)
                                 ));

         var blue = (byte)(colorTable[index].Blue + (int)Math.Round(
                                    fraction * (colorTable[index + 1].Blue -
                                                colorTable[index].Blue)
                                 ));

         return Color.FromArgb(alpha, red, green, blue);
      }

      /// <summary>
      ///    Initialize instance after construction.
      /// </summary>
      public void Load(
         s4lo.IDataStore store, s4lo.KeyPath path,
         s4lo.LoadState context)
      {
         // The stored length defaults to 0. That gives an empty table, and ColorAt would then
         // index an empty array.
         store.Read(
            path + ColorTableKey + LengthKey, out int length,
            0);

         colorTable = new ColorStop[length];
         for (var i = 0; i < length; ++i)
         {
            store.Read(
               path + ColorTableKey + (ItemKey + i) +
               ValueKey, out colorTable[i].Position, 0.0
            );

            store.Read(
               path + ColorTableKey + (ItemKey + i) +
               AlphaKey, out colorTable[i].Alpha, (byte)0
            );

            store.Read(
               path + ColorTableKey + (ItemKey + i) +
               RedKey, out colorTable[i].Red, (byte)0
            );

            store.Read(
               path + ColorTableKey + (ItemKey + i) +
               GreenKey, out colorTable[i].Green, (byte)0
            );

            store.Read(
               path + ColorTableKey + (ItemKey + i) +
               BlueKey, out colorTable[i].Blue, (byte)0
            );
         }
      }

      /// <summary>
      ///    Save instance into data store.
      /// </summary>
      public void Save(
         s4lo.IDataStore store, s4lo.KeyPath path,
         s4lo.SaveState context)
      {
         // Layout must match Load exactly: the length, then per item the position and ARGB
         // channels under "Item" + i keys.
         store.Write(path + ColorTableKey + LengthKey, colorTable.Length);
         for (var i = 0; i < colorTable.Length; ++i)
         {
            store.Write(
               path + ColorTableKey + (ItemKey + i) +
               ValueKey, colorTable[i].Position);

            store.Write(
               path + ColorTableKey + (ItemKey + i) +
               AlphaKey, colorTable[i].Alpha);

            store.Write(
               path + ColorTableKey + (ItemKey + i) +
               RedKey, colorTable[i].Red);

            store.Write(
               path + ColorTableKey + (ItemKey + i) +
               GreenKey, colorTable[i].Green);

            store.Write(
               path + ColorTableKey + (ItemKey + i) +
               BlueKey, colorTable[i].Blue);
         }
      }

      internal static LinearGradient GetPlaceholder() => placeholder;

      public static readonly s4lo.FormatVersion DefaultVersion = new s4lo.FormatVersion(1, 0);

      /// <summary>
      /// Fallback gradient, a single pink stop that the constructor pads to a flat pink over 0 to
      /// 1.
      /// </summary>
      private static readonly LinearGradient placeholder =
         new LinearGradient(
            new List<Tuple<double, Color>>
            {
               new Tuple<double, Color>(
                  0.5, Color.Pink)
            });

      /// <summary>
      /// One stop: a position in 0 to 1 and its color kept as raw ARGB bytes.
      /// </summary>
      private struct ColorStop
      {
         public double Position;
         public byte Alpha;
         public byte Red;
         public byte Green;
         public byte Blue;
      }
   }

   /// <summary>
   ///    A set of highlight gradients, one per highlight state.
   /// </summary>
   public class HighlightGradientSet : IHighlightColorSource
   {
      private const string MapKey = "_map";

      /// <summary>
      /// Type name written for serialization. Changing it breaks loading of already-saved data.
      /// </summary>
      public const string GradientTypeName = "BRASATRA.Drawing.HighlightGradient";

      /// <summary>
      ///    Indexer. Gets and sets the gradient for a given highlight state.
      /// </summary>
      public IGradient this[HighlightState state]
      {
         get
         {
            return map[state];
         }

         set
         {
            map[state] = value;
         }
      }

      /// <summary>
      ///    Id for fast determination of instances for persistency.
      /// </summary>
      public s4co.ObjectId Id
      {
         get
         {
            return identity;
         }
      }

      /// <summary>
      ///    Typename for serialization support.
      /// </summary>
      public string SerializationName => GradientTypeName;

      /// <summary>
      ///    Version number for serialization support.
      /// </summary>
      public s4lo.FormatVersion Descriptor => DefaultVersion;

      /// <summary>
      ///    Return the color of a given highlight state and index.
      /// </summary>
      public Color GetColor(
         HighlightState state, double position)
      {
         // An unmapped state yields pink instead of throwing. The indexer getter, by contrast,
         // throws KeyNotFoundException for a missing state.
         if (map.TryGetValue(state, out var gradient))
         {
            return gradient.ColorAt(position);
         }

         return Color.Pink;
      }

      /// <summary>
      ///    Initialize instance after construction.
      /// </summary>
      public void Load(
         s4lo.IDataStore store, s4lo.KeyPath path,
         s4lo.LoadState context)
      {
         var gradients = s4lo.ColorServices.Read<IGradient>(
            store, path + MapKey, context);

         map = new Dictionary<HighlightState, IGradient>();
         foreach (var key in gradients.Keys)
         {
            // Keys are the enum's integer values written as strings by Save. Parse throws
            // FormatException on a non-numeric key. A number that is not a defined state is still
            // cast.
            map.Add((HighlightState)int.Parse(key), gradients[key]);
         }
      }

      /// <summary>
      ///    Save instance into data store.
      /// </summary>
      public void Save(
         s4lo.IDataStore store, s4lo.KeyPath path,
         s4lo.SaveState context)
      {
         var gradients = new Dictionary<string, IGradient>();
         // Stores each state as its integer value, so renumbering HighlightState members changes
         // which gradient loads for which state.
         foreach (var state in map.Keys)
         {
            gradients.Add(((int)state).ToString(), map[state]);
         }

         s4lo.ColorServices.Write<IGradient>(
            gradients, store, path + MapKey, context);
      }

      private readonly s4co.ObjectId identity = new s4co.ObjectId();

      private Dictionary<HighlightState, IGradient> map =
         new Dictionary<HighlightState, IGradient>();

      public static readonly s4lo.FormatVersion DefaultVersion = new s4lo.FormatVersion(1, 0);
   }

   /// <summary>
   ///    Class representing a highlight gradient decorator.
   /// </summary>
   public class HighlightGradientDecorator : IHighlightColorSource
   {
      private const string StrategyKey = "_strategy";
      private const string GradientKey = "_gradient";

      /// <summary>
      /// Type name written for serialization. Changing it breaks loading of already-saved data.
      /// </summary>
      public const string DecoratorTypeName = "BRASATRA.Drawing.HighlightGradientDecorator";

      private IHighlightStrategy strategy;
      private IGradient gradient;

      /// <summary>
      ///    Id for fast determination of instances for persistency.
      /// </summary>
      private readonly s4co.ObjectId identity = new s4co.ObjectId();

      /// <summary>
      ///    Construct and initialize instance.
      /// </summary>
      public HighlightGradientDecorator(IGradient gradient, IHighlightStrategy strategy)
      {
         this.strategy = strategy;
         this.gradient = gradient;
      }

      /// <summary>
      ///    Id for fast determination of instances for persistency.
      /// </summary>
      public s4co.ObjectId Id
      {
         get
         {
            return identity;
         }
      }

      /// <summary>
      ///    Typename for serialization support.
      /// </summary>
      public string SerializationName => DecoratorTypeName;

      /// <summary>
      ///    Version number for serialization support.
      /// </summary>
      public s4lo.FormatVersion Descriptor => DefaultVersion;

      /// <summary>
      ///    Return the color of a given highlight state.
      /// </summary>
      public Color GetColor(
         HighlightState state, double position)
      {
         // Takes the color from the single gradient and lets the strategy adjust it per state. No
         // state-specific gradient is involved.
         return strategy.Apply(
            gradient.ColorAt(position), state);
      }

      /// <summary>
      ///    Initialize instance after construction.
      /// </summary>
      public void Load(
         s4lo.IDataStore store, s4lo.KeyPath path,
         s4lo.LoadState context)
      {
         // Order and keys must match Save. Both members are read back through the color services
         // under fixed sub-keys.
         strategy = (IHighlightStrategy)s4lo.ColorServices.Read(
            store, path + StrategyKey, context);
         gradient = (IGradient)s4lo.ColorServices.Read(
            store, path + GradientKey, context);
      }

      /// <summary>
      ///    Save instance into data store.
      /// </summary>
      public void Save(
         s4lo.IDataStore store, s4lo.KeyPath path,
         s4lo.SaveState context)
      {
         s4lo.ColorServices.Write(strategy, store, path + StrategyKey, context);
         s4lo.ColorServices.Write(gradient, store, path + GradientKey, context);
      }

      public static readonly s4lo.FormatVersion DefaultVersion = new s4lo.FormatVersion(1, 0);
   }

   /// <summary>
   ///    Class representing a highlight image.
   /// </summary>
   public class HighlightImageSet : IStateImages
   {
      private const string MapKey = "_map";

      private const string KeysKey = "Keys";
      private const string StateKey = "HighlightState";

      /// <summary>
      /// Type name written for serialization. Changing it breaks loading of already-saved data.
      /// </summary>
      public const string ImageTypeName = "BRASATRA.Drawing.HighlightImage";

      private readonly s4co.ObjectId identity = new s4co.ObjectId();

      private Dictionary<HighlightState, Image> images =
         new Dictionary<HighlightState, Image>();

      private List<MemoryStream> streams;

      private Image errorImage;

      /// <summary>
      ///    Indexer. Gets the image for a given highlight state.
      /// </summary>
      public Image this[HighlightState state]
      {
         get
         {
            if (images.TryGetValue(state, out var image))
            {
               return image;
            }

            // A missing state yields a shared error-icon bitmap, not a stored image.
            return errorImage ?? (errorImage = SystemIcons.Error.ToBitmap());
         }

         set
         {
            images[state] = value;
         }
      }

      /// <summary>
      ///    Id for fast determination of instances for persistency.
      /// </summary>
      public s4co.ObjectId Id
      {
         get
         {
            return identity;
         }
      }

      /// <summary>
      ///    Initialize instance after construction.
      /// </summary>
      public void Load(
         s4lo.IDataStore store, s4lo.KeyPath path,
         s4lo.LoadState context)
      {
         images = new Dictionary<HighlightState, Image>();
         // Keeps each MemoryStream, because an Image created by Image.FromStream needs its stream
         // to stay open for the image's lifetime.
         streams = new List<MemoryStream>();

         // The key list holds the integer values of the saved states. Each image is then read
         // under "HighlightState" + key.
         store.Read(
            path + MapKey + KeysKey, out int[] keys,
            new int[0]);

         foreach (var key in keys)
         {
            // A missing entry yields an empty array, and Image.FromStream throws ArgumentException
            // on it.
            store.Read(
               path + MapKey + (StateKey + key), out byte[] data,
               new byte[0]);

            var stream = new MemoryStream(data);

            streams.Add(stream);
            images.Add((HighlightState)key, Image.FromStream(stream));
         }
      }

      /// <summary>
      ///    Save instance into data store.
      /// </summary>
      public void Save(
         s4lo.IDataStore store, s4lo.KeyPath path,
         s4lo.SaveState context)
      {
         var keys = new List<int>();
         foreach (var state in images.Keys)
         {
            keys.Add((int)state);
            var stream = new MemoryStream();

            // Images are always re-encoded as PNG, whatever their original format.
            images[state].Save(stream,
               System.Drawing.Imaging.ImageFormat.Png);

            store.Write(
               path + MapKey + (StateKey + ((int)state).ToString()),
               stream.ToArray());

            stream.Dispose();
         }

         // The key list is written after all images, and Load reads it first to find them.
         store.Write(
            path + MapKey + KeysKey, keys.ToArray());
      }

      /// <summary>
      ///    Typename for serialization support.
      /// </summary>
      public string SerializationName
      {
         get
         {
            return ImageTypeName;
         }
      }

      /// <summary>
      ///    Version number for serialization support.
      /// </summary>
      public s4lo.FormatVersion Descriptor
      {
         get
         {
            return DefaultVersion;
         }
      }

      public static readonly s4lo.FormatVersion DefaultVersion = new s4lo.FormatVersion(1, 0);
   }

   /// <summary>
   ///    Class representing a highlight image decorator.
   /// </summary>
   public class HighlightImageDecorator : IStateImages
   {
      /// <summary>
      ///    Construct and initialize instance.
      /// </summary>
      public HighlightImageDecorator(Image image, IHighlightStrategy strategy)
      {
         this.strategy = strategy;
         this.image = image;
      }

      /// <summary>
      ///    Indexer. Gets the image for a given highlight state.
      /// </summary>
      public Image this[HighlightState state]
      {
         // Returns the same image for every state. The strategy is loaded and saved, but this
         // getter does not apply it.
         get
         {
            return image;
         }
      }

      /// <summary>
      ///    Id for fast determination of instances for persistency.
      /// </summary>
      public s4co.ObjectId Id
      {
         get
         {
            return identity;
         }
      }


      /// <summary>
      ///    Needed for interface.
      /// </summary>
      public string SerializationName => DecoratorTypeName;

      /// <summary>
      /// Needed for interface.
      /// </summary>
      public s4lo.FormatVersion Descriptor => DefaultVersion;
      public static readonly s4lo.FormatVersion DefaultVersion = new s4lo.FormatVersion(1, 0);

      /// <summary>
      ///    Initialize instance after construction.
      /// </summary>
      public void Load(
         s4lo.IDataStore store, s4lo.KeyPath path,
         s4lo.LoadState context)
      {
         strategy = (IHighlightStrategy)s4lo.ColorServices.Read(
            store, path + StrategyKey, context);
         byte[] data;
         store.Read(
            path + ImageKey, out data, new byte[0]);

         // The stream is kept in a field because the loaded image depends on it staying open.
         stream = new MemoryStream(data);
         image = Image.FromStream(stream);
      }

      /// <summary>
      ///    Save instance into data store.
      /// </summary>
      public void Save(
         s4lo.IDataStore store, s4lo.KeyPath path,
         s4lo.SaveState context)
      {
         s4lo.ColorServices.Write(strategy, store, path + StrategyKey, context);
         var imageStream = new MemoryStream();
         image.Save(imageStream, System.Drawing.Imaging.ImageFormat.Png);
         store.Write(
            path + ImageKey, imageStream.ToArray());

         imageStream.Dispose();
      }

      private const string StrategyKey = "_strategy";
      private const string ImageKey = "_image";

      /// <summary>
      /// Type name written for serialization. Changing it breaks loading of already-saved data.
      /// </summary>
      public const string DecoratorTypeName = "BRASATRA.Drawing.HighlightImageDecorator";

      private Image image;
      private MemoryStream stream;
      private IHighlightStrategy strategy;

      /// <summary>
      ///    Id for fast determination of instances for persistency.
      /// </summary>
      private readonly s4co.ObjectId identity = new s4co.ObjectId();
   }

   /// <summary>
   ///    Interface to be implemented by highlight strategies.
   /// </summary>
   public interface IHighlightStrategy : s4lo.IPersistable, s4lo.IColorDescribable, s4lo.IColorPersistable, s4lo.IColorWriter
   {
      /// <summary>
      ///    Return the color of a given highlight state.
      /// </summary>
      /// <returns>
      ///    Color for the given highlight state.
      /// </returns>
      Color Apply(Color color, HighlightState state);
   }

   /// <summary>
   ///    Interface to be implemented by gradients.
   /// </summary>
   public interface IGradient : s4lo.IPersistable, s4lo.IColorDescribable, s4lo.IColorPersistable, s4lo.IColorWriter
   {
      /// <summary>
      ///    Return the color at a given position.
      /// </summary>
      Color ColorAt(double position);
   }

   /// <summary>
   ///    Interface to be implemented by per-state color sets.
   /// </summary>
   public interface IStateColors : s4lo.IPersistable, s4lo.IColorDescribable, s4lo.IColorPersistable, s4lo.IColorWriter
   {
      Color this[HighlightState state]
      {
         get;
      }
   }

   /// <summary>
   ///    Interface to be implemented by per-state image sets.
   /// </summary>
   public interface IStateImages : s4lo.IPersistable, s4lo.IColorDescribable, s4lo.IColorPersistable, s4lo.IColorWriter
   {
      Image this[HighlightState state]
      {
         get;
      }
   }
}
