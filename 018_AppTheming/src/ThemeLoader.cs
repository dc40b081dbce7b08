/*
 * Loads a theme of named colours, per-state colours, gradients, per-state gradients, images and
 * per-state images. It reads either a YAML settings file with image files beside it (LoadFile) or
 * one binary archive (Open), and Save2 writes the binary form. Both constructors fill the same six
 * dictionaries, which the internal properties expose. GIF and WMF images keep their source bytes
 * in storedImages so Save2 writes them unchanged; other images are re-encoded as PNG. The static
 * constructor registers, with ColorServices, the serialized types the binary path reads.
 */
using S4.Core;
using Highlighting;
using s4lo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
namespace s4dti
{
	public class ThemeLoader
	{
		/// <summary>
		/// Encoded bytes and format of an image, kept so the image can be written back without
		/// re-encoding.
		/// </summary>
		private class StoredImage
		{
			private ImageFormat format;
			private byte[] data;
			public StoredImage(ImageFormat format, byte[] data)
			{
				this.Format = format;
				this.Data = data;
			}
			public ImageFormat Format
			{
				get
				{
					return this.format;
				}
				private set
				{
					this.format = value;
				}
			}
			public byte[] Data
			{
				get
				{
					return this.data;
				}
				private set
				{
					this.data = value;
				}
			}
		}
		/// <summary>
		/// Archive layout: a section's name list sits under its key plus "Keys", and a plain
		/// colour's channels sit under the colours key plus the name plus "A", "R", "G" or "B".
		/// </summary>
		private const string KeysSuffix = "Keys";
		private const string AlphaSuffix = "A";
		private const string RedSuffix = "R";
		private const string GreenSuffix = "G";
		private const string BlueSuffix = "B";
		/// <summary>
		/// Extensions whose images keep their source bytes. The binary path also looks up these
		/// values to test a decoded image's RawFormat.
		/// </summary>
		private static readonly Dictionary<string, ImageFormat> RawImageFormats;
		/// <summary>
		/// Maps YAML state keys to highlight states. Lookup is exact and case-sensitive, so
		/// "Selected" is not found.
		/// </summary>
		private static readonly Dictionary<string, HighlightState> StateNames;
		private readonly string name;
		/// <summary>
		/// Holds only GIF and WMF images; Save2 checks it before falling back to PNG.
		/// </summary>
		private readonly Dictionary<string, ThemeLoader.StoredImage> storedImages = new Dictionary<string, ThemeLoader.StoredImage>();
		/// <summary>
		/// Root keys of the binary archive. Save2 and the binary constructor use the same keys, so
		/// a saved file reads back under the same names.
		/// </summary>
		private readonly KeyPath nameKey = new KeyPath("_name");
		private readonly KeyPath imagesKey = new KeyPath("_images");
		private readonly KeyPath hiImagesKey = new KeyPath("_hiImages");
		private readonly KeyPath hiColorsKey = new KeyPath("_hiColors");
		private readonly KeyPath colorsKey = new KeyPath("_colors");
		private readonly KeyPath hiGradientsKey = new KeyPath("_hiGradients");
		private readonly KeyPath gradientsKey = new KeyPath("_gradients");
		/// <summary>
		/// The initializers give the YAML path empty dictionaries to add to; the binary constructor
		/// replaces them with what it reads.
		/// </summary>
		private readonly Dictionary<string, IStateColors> hiColors = new Dictionary<string, IStateColors>();
		private readonly Dictionary<string, IGradient> gradients = new Dictionary<string, IGradient>();
		private readonly Dictionary<string, IHighlightColorSource> hiGradients = new Dictionary<string, IHighlightColorSource>();
		private readonly Dictionary<string, Image> images = new Dictionary<string, Image>();
		private readonly Dictionary<string, IStateImages> hiImages = new Dictionary<string, IStateImages>();
		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		/// <summary>
		/// Runs once before ThemeLoader is first used, so the registrations exist before Open reads
		/// an archive. Each entry pairs a serialized type name and version with a factory from the
		/// methods below.
		/// </summary>
		static ThemeLoader()
		{
			ColorServices.Register("BRASATRA.Drawing.LinearGradient", LinearGradient.DefaultVersion, new ColorFactoryDelegate(ThemeLoader.CreateLinearGradient));
			HighlightColorMap.Register();
			ColorServices.Register("BRASATRA.Drawing.HighlightColorDecorator", ColorDecorator.CurrentVersion, new ColorFactoryDelegate(ThemeLoader.CreateHighlightColorDecorator));
			ColorServices.Register("BRASATRA.Drawing.HighlightGradientDecorator", HighlightGradientDecorator.DefaultVersion, new ColorFactoryDelegate(ThemeLoader.CreateHighlightGradientDecorator));
			ColorServices.Register("BRASATRA.Drawing.HighlightImage", HighlightImageSet.DefaultVersion, new ColorFactoryDelegate(ThemeLoader.CreateHighlightImage));
			ColorServices.Register("BRASATRA.Drawing.NopHighlightStrategy", NopHighlightStrategy.DefaultVersion, new ColorFactoryDelegate(ThemeLoader.CreateNopHighlightStrategy));
			ColorServices.Register("BRASATRA.Drawing.HighlightGradient", HighlightGradientSet.DefaultVersion, new ColorFactoryDelegate(ThemeLoader.CreateHighlightGradient));
			ThemeLoader.RawImageFormats = new Dictionary<string, ImageFormat>
			{
				{
					".wmf",
					ImageFormat.Wmf
				},
				{
					".gif",
					ImageFormat.Gif
				}
			};
			ThemeLoader.StateNames = new Dictionary<string, HighlightState>
			{
				{
					"none",
					HighlightState.None
				},
				{
					"highlighted",
					HighlightState.Highlighted
				},
				{
					"selected",
					HighlightState.Selected
				},
				{
					"highlightSelected",
					HighlightState.HighlightSelected
				},
				{
					"locked",
					HighlightState.Locked
				},
				{
					"hidden",
					HighlightState.Hidden
				}
			};
		}
		/// <summary>
		/// Reads the whole file into memory, loads it into a BinaryStore, and then fills each
		/// dictionary in turn. Each Read passes a fallback, such as an empty string, an empty name
		/// list or a zero channel.
		/// </summary>
		private ThemeLoader(string path, byte[] key)
		{
			BinaryStore archive = new BinaryStore();
			LoadState loadState = new LoadState();
			FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
			BinaryReader binaryReader = new BinaryReader(fileStream);
			byte[] fileData = binaryReader.ReadBytes((int)fileStream.Length);
			binaryReader.Close();
			fileStream.Close();
			archive.S4FileLoadFromByteArray(fileData, true);
			archive.Read(this.nameKey, out this.name, "");
			// Image.FromStream needs its stream open for as long as the image lives, so these
			// memory streams are left undisposed.
			List<MemoryStream> streams = new List<MemoryStream>();
			this.images = new Dictionary<string, Image>();
			string[] imageNames;
			// The name list comes first, and each listed name then leads to that image's bytes
			// under the images key plus the name.
			archive.Read(this.imagesKey + "Keys", out imageNames, new string[0]);
			foreach (string imageName in imageNames)
			{
				byte[] imageData;
				archive.Read(this.imagesKey + imageName, out imageData, new byte[0]);
				MemoryStream memoryStream = new MemoryStream(imageData);
				streams.Add(memoryStream);
				// Add throws ArgumentException if the list repeats a name.
				this.images.Add(imageName, Image.FromStream(memoryStream));
				// A decoded GIF or WMF keeps its raw bytes, so a later Save2 writes the same bytes
				// rather than PNG.
				if (ThemeLoader.RawImageFormats.ContainsValue(this.images[imageName].RawFormat))
				{
					this.storedImages[imageName] = new ThemeLoader.StoredImage(this.images[imageName].RawFormat, imageData);
				}
			}
			// Per-state images and colours are read through ColorServices, the same service the
			// static constructor registers factories with.
			this.hiImages = ColorServices.Read<IStateImages>(archive, this.hiImagesKey, loadState);
			this.hiColors = ColorServices.Read<IStateColors>(archive, this.hiColorsKey, loadState);
			this.colors = new Dictionary<string, Color>();
			string[] colorNames;
			archive.Read(this.colorsKey + "Keys", out colorNames, new string[0]);
			foreach (string colorName in colorNames)
			{
				int alpha;
				// Each channel is a separate int. Color.FromArgb throws ArgumentException for any
				// value outside 0 to 255. Example: 255, 51, 102, 153 gives an opaque colour with R
				// 51, G 102 and B 153.
				archive.Read(this.colorsKey + colorName + "A", out alpha, 0);
				int red;
				archive.Read(this.colorsKey + colorName + "R", out red, 0);
				int green;
				archive.Read(this.colorsKey + colorName + "G", out green, 0);
				int blue;
				archive.Read(this.colorsKey + colorName + "B", out blue, 0);
				this.colors.Add(colorName, Color.FromArgb(alpha, red, green, blue));
			}
			this.hiGradients = ColorServices.Read<IHighlightColorSource>(archive, this.hiGradientsKey, loadState);
			this.gradients = ColorServices.Read<IGradient>(archive, this.gradientsKey, loadState);
		}
		/// <summary>
		/// Builds the whole archive in memory using the key layout the binary constructor reads,
		/// then creates or overwrites the file at path only at the end.
		/// </summary>
		public void Save2(string path, byte[] key)
		{
			BinaryStore archive = new BinaryStore();
			SaveState saveState = new SaveState();
			archive.Write(this.nameKey, this.name);
			// The name list is written so that a reader knows which per-image keys to look up.
			archive.Write(this.imagesKey + "Keys", this.images.Keys.ToArray<string>());
			foreach (string imageName in this.images.Keys)
			{
				byte[] imageData;
				// Images loaded as GIF or WMF are written with their original bytes. All others
				// are encoded as PNG from the in-memory image.
				if (this.storedImages.ContainsKey(imageName))
				{
					imageData = this.storedImages[imageName].Data;
				}
				else
				{
					MemoryStream memoryStream = new MemoryStream();
					this.images[imageName].Save(memoryStream, ImageFormat.Png);
					imageData = memoryStream.ToArray();
				}
				archive.Write(this.imagesKey + imageName, imageData);
			}
			ColorServices.Write<IStateImages>(this.hiImages, archive, this.hiImagesKey, saveState);
			ColorServices.Write<IStateColors>(this.hiColors, archive, this.hiColorsKey, saveState);
			archive.Write(this.colorsKey + "Keys", this.colors.Keys.ToArray<string>());
			foreach (string colorName in this.colors.Keys)
			{
				// Colours are split into four int channels, the same layout the binary constructor
				// rebuilds with Color.FromArgb.
				archive.Write(this.colorsKey + colorName + "A", (int)this.colors[colorName].A);
				archive.Write(this.colorsKey + colorName + "R", (int)this.colors[colorName].R);
				archive.Write(this.colorsKey + colorName + "G", (int)this.colors[colorName].G);
				archive.Write(this.colorsKey + colorName + "B", (int)this.colors[colorName].B);
			}
			ColorServices.Write<IHighlightColorSource>(this.hiGradients, archive, this.hiGradientsKey, saveState);
			ColorServices.Write<IGradient>(this.gradients, archive, this.gradientsKey, saveState);
			// FileMode.Create truncates an existing file at path.
			FileStream fileStream = new FileStream(path, FileMode.Create);
			BinaryWriter binaryWriter = new BinaryWriter(fileStream);
			binaryWriter.Write(archive.S4FileSaveToByteArray(true));
			binaryWriter.Close();
			fileStream.Close();
		}
		/// <summary>
		/// Opens a binary theme archive. Exceptions from reading or decoding reach the caller.
		/// </summary>
		public static ThemeLoader Open(string path, byte[] key)
		{
			ThemeLoader result;
			try
			{
				result = new ThemeLoader(path, key);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return result;
		}
		/// <summary>
		/// Accepts decimal, or hex after a lowercase "0x". Example: "0xFF336699" becomes the int
		/// whose bytes FF, 33, 66 and 99 Color.FromArgb reads as alpha 255, R 0x33, G 0x66 and B
		/// 0x99. Decimal "255" has alpha 0, so it gives a transparent blue. "0X10" is not read as
		/// hex and throws FormatException.
		/// </summary>
		private static int ParseInt(string text)
		{
			int result;
			if (!text.StartsWith("0x"))
			{
				result = Convert.ToInt32(text);
			}
			else
			{
				result = Convert.ToInt32(text.Substring(2), 16);
			}
			return result;
		}
		/// <summary>
		/// Throws KeyNotFoundException for any name not in StateNames.
		/// </summary>
		private static HighlightState ParseState(string stateName)
		{
			return ThemeLoader.StateNames[stateName];
		}
		/// <summary>
		/// These properties return the live dictionaries, so a change made through them also
		/// changes what Save2 writes.
		/// </summary>
		internal string Name
		{
			get
			{
				return this.name;
			}
		}
		internal Dictionary<string, IStateColors> HiColors
		{
			get
			{
				return this.hiColors;
			}
		}
		internal Dictionary<string, IGradient> Gradients
		{
			get
			{
				return this.gradients;
			}
		}
		internal Dictionary<string, IHighlightColorSource> HiGradients
		{
			get
			{
				return this.hiGradients;
			}
		}
		internal Dictionary<string, Image> Images
		{
			get
			{
				return this.images;
			}
		}
		internal Dictionary<string, IStateImages> HiImages
		{
			get
			{
				return this.hiImages;
			}
		}
		internal Dictionary<string, Color> Colors
		{
			get
			{
				return this.colors;
			}
		}
		/// <summary>
		/// Factories registered in the static constructor. Each returns an empty or default-valued
		/// instance that carries no theme data of its own.
		/// </summary>
		private static IPersistable CreateLinearGradient()
		{
			return new LinearGradient(new List<Tuple<double, Color>>());
		}
		private static IPersistable CreateHighlightColorDecorator()
		{
			return new ColorDecorator(Color.Black, null);
		}
		private static IPersistable CreateHighlightGradientDecorator()
		{
			return new HighlightGradientDecorator(null, null);
		}
		private static IPersistable CreateHighlightImage()
		{
			return new HighlightImageSet();
		}
		private static IPersistable CreateNopHighlightStrategy()
		{
			return new NopHighlightStrategy();
		}
		private static IPersistable CreateHighlightGradient()
		{
			return new HighlightGradientSet();
		}
		/// <summary>
		/// Parses a YAML theme and resolves image paths against the theme file's directory. Only
		/// the name is required. Each section is optional and is loaded in this order.
		/// </summary>
		private ThemeLoader(string path)
		{
			string directoryName = Path.GetDirectoryName(path);
			YamlSettingsFile settings = YamlSettingsFile.Open(path);
			if (!settings.TryGetScalar("name", ref this.name))
			{
				throw new Exception("Name of theme not found.");
			}
			YamlSettingsFile imagesSection = settings.GetSection("images");
			if (imagesSection != null)
			{
				this.LoadImages(imagesSection, directoryName);
			}
			YamlSettingsFile hiImagesSection = settings.GetSection("hi_images");
			if (hiImagesSection != null)
			{
				this.LoadHiImages(hiImagesSection, directoryName);
			}
			YamlSettingsFile colorsSection = settings.GetSection("colors");
			if (colorsSection != null)
			{
				this.LoadColors(colorsSection);
			}
			YamlSettingsFile hiColorsSection = settings.GetSection("hi_colors");
			if (hiColorsSection != null)
			{
				this.LoadHiColors(hiColorsSection);
			}
			YamlSettingsFile gradientsSection = settings.GetSection("gradients");
			if (gradientsSection != null)
			{
				this.LoadGradients(gradientsSection);
			}
			YamlSettingsFile hiGradientsSection = settings.GetSection("hi_gradients");
			if (hiGradientsSection != null)
			{
				this.LoadHiGradients(hiGradientsSection);
			}
		}
		public static ThemeLoader LoadFile(string path)
		{
			ThemeLoader result;
			try
			{
				result = new ThemeLoader(path);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return result;
		}
		/// <summary>
		/// Each scalar entry maps a name to an image path, and entries that are not scalars are
		/// skipped.
		/// </summary>
		private void LoadImages(YamlSettingsFile section, string directory)
		{
			foreach (string imageName in section.GetKeys())
			{
				string fileName = null;
				if (section.TryGetScalar(imageName, ref fileName))
				{
					// An empty directory means the theme path was a bare file name, so the image
					// path is used as given.
					if (directory != "")
					{
						fileName = directory + "\\" + fileName;
					}
					// Example: "img/a.gif" under directory "t" becomes "t\img\a.gif".
					fileName = fileName.Replace("/", "\\");
					string extension = "";
					// The match ignores case, so "A.GIF" counts as GIF.
					foreach (string rawExtension in ThemeLoader.RawImageFormats.Keys)
					{
						if (fileName.ToLowerInvariant().EndsWith(rawExtension))
						{
							extension = rawExtension;
						}
					}
					// GIF and WMF go through LoadRawImage so their bytes are kept. Anything else
					// opens as a Bitmap, which keeps its file open for the bitmap's lifetime.
					Image value = (extension != "") ? this.LoadRawImage(fileName, imageName, ThemeLoader.RawImageFormats[extension]) : new Bitmap(fileName);
					// A repeated image name throws ArgumentException.
					this.images.Add(imageName, value);
				}
			}
		}
		private Image LoadRawImage(string fileName, string imageName, ImageFormat format)
		{
			Image result;
			// The file bytes are read once, kept for StoredImage, and decoded from a memory stream
			// that is never closed, because GDI+ needs it for as long as the image is used.
			using (FileStream fileStream = File.Open(fileName, FileMode.Open, FileAccess.Read))
			{
				byte[] data = new byte[fileStream.Length];
				fileStream.Read(data, 0, data.Length);
				Image image = Image.FromStream(new MemoryStream(data));
				// A second image with the same name throws here before it reaches the images
				// dictionary.
				this.storedImages.Add(imageName, new ThemeLoader.StoredImage(format, data));
				result = image;
			}
			return result;
		}
		/// <summary>
		/// Each image name holds a section that maps state names to file paths, resolved as in
		/// LoadImages. A state entry that is not a scalar stops the load, and the message names
		/// both the image and the state.
		/// </summary>
		private void LoadHiImages(YamlSettingsFile section, string directory)
		{
			foreach (string imageName in section.GetKeys())
			{
				YamlSettingsFile stateSection = section.GetSection(imageName);
				HighlightImageSet highlightImage = new HighlightImageSet();
				foreach (string stateName in stateSection.GetKeys())
				{
					string fileName = null;
					if (stateSection.TryGetScalar(stateName, ref fileName))
					{
						if (directory != "")
						{
							fileName = directory + "\\" + fileName;
						}
						fileName = fileName.Replace("/", "\\");
						Bitmap image = new Bitmap(fileName);
						// An unknown state name throws from ParseState.
						highlightImage[ThemeLoader.ParseState(stateName)] = image;
					}
					else
					{
						throw new Exception("Failed to get image: " + imageName + ":" + stateName);
					}
				}
				this.hiImages.Add(imageName, highlightImage);
			}
		}
		/// <summary>
		/// Entries that are not scalars are skipped. Add sits inside the try, so both a value
		/// ParseInt cannot read and a duplicate name surface as an Exception naming the colour.
		/// </summary>
		private void LoadColors(YamlSettingsFile section)
		{
			foreach (string colorName in section.GetKeys())
			{
				string value = null;
				if (section.TryGetScalar(colorName, ref value))
				{
					try
					{
						this.colors.Add(colorName, Color.FromArgb(ThemeLoader.ParseInt(value)));
					}
					catch
					{
						throw new Exception("Failed to read color: " + colorName);
					}
				}
			}
		}
		/// <summary>
		/// Unlike LoadColors, a state entry that is not a scalar throws, while an unreadable value
		/// becomes pink so the theme still loads. For example, selected set to "red" gives pink for
		/// HighlightState.Selected. An unknown state name still throws, because ParseState is
		/// outside the try.
		/// </summary>
		private void LoadHiColors(YamlSettingsFile section)
		{
			foreach (string colorName in section.GetKeys())
			{
				YamlSettingsFile stateSection = section.GetSection(colorName);
				HighlightColorMap highlightColors = new HighlightColorMap();
				foreach (string stateName in stateSection.GetKeys())
				{
					string value = null;
					if (!stateSection.TryGetScalar(stateName, ref value))
					{
						throw new Exception("Failed to get color: " + colorName + ":" + stateName);
					}
					Color color;
					try
					{
						color = Color.FromArgb(ThemeLoader.ParseInt(value));
					}
					catch (Exception)
					{
						color = Color.Pink;
					}
					highlightColors[ThemeLoader.ParseState(stateName)] = color;
				}
				this.hiColors.Add(colorName, highlightColors);
			}
		}
		/// <summary>
		/// Each gradient section maps stop positions to colours. Positions are parsed with the
		/// invariant culture, so "0.5" reads the same under any system locale. Parse failures are
		/// not caught.
		/// </summary>
		private void LoadGradients(YamlSettingsFile section)
		{
			foreach (string gradientName in section.GetKeys())
			{
				YamlSettingsFile stopSection = section.GetSection(gradientName);
				List<Tuple<double, Color>> stops = new List<Tuple<double, Color>>();
				foreach (string position in stopSection.GetKeys())
				{
					string value = null;
					if (stopSection.TryGetScalar(position, ref value))
					{
						// Stops are kept in GetKeys order. For example, keys 0 and 1 with
						// 0xFF000000 and 0xFFFFFFFF give stops of opaque black and opaque white.
						stops.Add(new Tuple<double, Color>(Convert.ToDouble(position, CultureInfo.InvariantCulture), Color.FromArgb(ThemeLoader.ParseInt(value))));
					}
					else
					{
						throw new Exception("Failed to get color: " + gradientName + ":" + position);
					}
				}
				this.gradients.Add(gradientName, new LinearGradient(stops));
			}
		}
		/// <summary>
		/// Three levels: gradient name, then state name, then stop position to colour. Each state
		/// gets its own LinearGradient, built as in LoadGradients. A stop that is not a scalar
		/// throws, and the message carries all three names.
		/// </summary>
		private void LoadHiGradients(YamlSettingsFile section)
		{
			foreach (string gradientName in section.GetKeys())
			{
				HighlightGradientSet highlightGradient = new HighlightGradientSet();
				YamlSettingsFile stateSection = section.GetSection(gradientName);
				foreach (string stateName in stateSection.GetKeys())
				{
					YamlSettingsFile stopSection = stateSection.GetSection(stateName);
					List<Tuple<double, Color>> stops = new List<Tuple<double, Color>>();
					foreach (string position in stopSection.GetKeys())
					{
						string value = null;
						if (stopSection.TryGetScalar(position, ref value))
						{
							stops.Add(new Tuple<double, Color>(Convert.ToDouble(position, CultureInfo.InvariantCulture), Color.FromArgb(ThemeLoader.ParseInt(value))));
						}
						else
						{
							throw new Exception("Failed to get color: " + gradientName + ":" + stateName + ":" + position);
						}
					}
					highlightGradient[ThemeLoader.ParseState(stateName)] = new LinearGradient(stops);
				}
				// A repeated gradient name throws ArgumentException.
				this.hiGradients.Add(gradientName, highlightGradient);
			}
		}
	}
}
