/*
 * Provides exported services around media bundles: loading media info from a path, caching a
 * bundle's files in a temp folder named after a hash of its content, building items through
 * injected factories, reporting free space on the temp drive, and joining two bitmaps. BundleCache
 * derives the folder with GetBundleCachePath and fills it with WriteBundleFiles. ItemBuilder runs
 * each attribute source over every item it creates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using FileBundles;

namespace Licensing
{
	[System.ComponentModel.Composition.Export]
	internal class FileItemFactory : IEntryLookup
	{
		public IMediaInfo CreateFromPath(string path)
		{
			return LibraryLoader.LoadFromFile(new FileInfo(path));
		}
	}

	[System.ComponentModel.Composition.Export]
	internal class BundleCache : IValueStore
	{
		private const string InvalidCharReplacement = "_";

		public const string AppFolderName = "Focus3";

		/// <summary>
		/// The folder is the temp path, then AppFolderName, then the cleaned Base64 hash, so equal
		/// data and attribute values map to the same folder.
		/// </summary>
		public string GetBundleCachePath(IMediaInfo mediaInfo)
		{
			var directoryName = CleanDirectoryName(ComputeBundleHash(mediaInfo));

			return Path.Combine(System.IO.Path.GetTempPath(), AppFolderName, directoryName);
		}

		public void WriteBundleFiles(IMediaInfo mediaInfo, string targetDirectory)
		{
			var targetDirectoryInfo = new DirectoryInfo(targetDirectory);

			if (!targetDirectoryInfo.Exists)
			{
				targetDirectoryInfo.Create();
			}

			// The main file comes first under its FilePath key, followed by each attribute as a
			// relative path with its bytes.
			var entries = new[] {new KeyValuePair<string, byte[]>(mediaInfo.FilePath, mediaInfo.Data)}.Concat(mediaInfo.Attributes);

			var basePath = targetDirectoryInfo.FullName;
			// The trailing separator stops a sibling such as C:\Temp\abc2 from passing the prefix
			// check for C:\Temp\abc.
			if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
			{
				basePath += Path.DirectorySeparatorChar;
			}

			foreach (var entry in entries)
			{
				var filePath = Path.GetFullPath(Path.Combine(targetDirectoryInfo.FullName, entry.Key));

				// GetFullPath resolves segments such as ..\, so an entry key that climbs out of
				// the target folder throws before that entry is written.
				if (!filePath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
				{
					throw new InvalidDataException(string.Format("The bundle entry '{0}' lies outside of the target directory.", entry.Key));
				}

				// Existing files are kept unchanged, so calling this again on a filled folder
				// writes nothing new.
				if (!File.Exists(filePath))
				{
					File.WriteAllBytes(filePath, entry.Value);
				}
			}
		}

		private static string CleanDirectoryName(string directoryName)
		{
			// The first alternative matches invalid characters followed by trailing dots; the
			// second matches each run of invalid characters. Each match becomes one underscore, so
			// with '/' invalid, ab//cd. becomes ab_cd_.
			var invalidChars = Regex.Escape(new string(Path.GetInvalidFileNameChars()));
			var regex = string.Format(@"([{0}]*\.+$)|([{0}]+)", invalidChars);

			// And let's clean up any folder names to be valid. In particular, the Base64 hash may contain '/', 
			// so let's remove those characters as well. Replace these characters with an underscore.
			return Regex.Replace(directoryName, regex, InvalidCharReplacement);
		}

		private static string ComputeBundleHash(IMediaInfo mediaInfo)
		{
			using (HashAlgorithm algorithm = new Crc64HashAlgorithm())
			{
				// Attribute values are taken in key order, so the hash does not depend on the
				// order in which the attributes are stored.
				var entries = new[] {mediaInfo.Data}
					.Concat(mediaInfo.Attributes
						.ToList()
						.OrderBy(pair => pair.Key)
						.ToArray()
						.Select(pair => pair.Value)
						.ToArray());

				foreach (var entry in entries)
					algorithm.ComputeHash(entry);

				return Convert.ToBase64String(algorithm.Hash);
			}
		}
	}

	[System.ComponentModel.Composition.Export]
	internal class ItemBuilder : IRecordReader
	{
		public ItemBuilder(s4sy.ItemFactory itemFactory,
			s4sy.ImageFactory imageFactory,
			RuleSet updateFlagOperations,
			IBundleHasher hashFromFileBundle,
			s4sy.DataTypeDescriptor dataType)
		{
			// A null dependency fails here at construction rather than later in CreateItem.
			s4ut.ArgumentGuard.ThrowIfNullNamed(itemFactory, "itemFactory");
			s4ut.ArgumentGuard.ThrowIfNullNamed(imageFactory, "imageFactory");
			s4ut.ArgumentGuard.ThrowIfNullNamed(updateFlagOperations, "updateFlagOperations");
			s4ut.ArgumentGuard.ThrowIfNullNamed(hashFromFileBundle, "hashFromFileBundle");
			s4ut.ArgumentGuard.ThrowIfNullNamed(dataType, "dataType");

			this.itemFactory = itemFactory;
			this.imageFactory = imageFactory;
			attributeSources = updateFlagOperations;
			hashFactory = hashFromFileBundle;
			this.dataType = dataType;
		}

		public s4sy.IQueryResult CreateItem(IMediaInfo mediaInfo)
		{
			var bundle = CreateBundle(mediaInfo);
			var type = SystemTypeMapper.GetTypeName(mediaInfo.DefinitionType);

			var dictionary = new Dictionary<string, string>();

			dictionary.Add("filename", mediaInfo.FilePath);
			dictionary.Add("soundSourceType", type);

			// For Name Pad, Author Xy and VersionText 1.0, the prefix is pad.xy.1.0 and the image
			// is named pad.xy.1.0_Banner468.
			var imagePrefix = mediaInfo.Name.ToLower() + "." + mediaInfo.Author.ToLower() + "." + mediaInfo.VersionText.ToLower();
			var images = new[]
				{CreateImage(mediaInfo, imagePrefix)};

			// The hash covers a Gll bundle of the main file and every attribute file, keyed by
			// their paths.
			var hash = hashFactory.ComputeHash(new FileBundle(
				BundleType.Gll,
				new BundleFile(mediaInfo.FilePath, mediaInfo.Data),
				mediaInfo.Attributes.Select(x => new BundleFile(x.Key, x.Value)).Cast<IBundleFile>().ToArray()));

			var result = itemFactory.CreateItem(
				hash,
				bundle,
				mediaInfo.Author,
				mediaInfo.VersionText,
				dataType,
				mediaInfo.Name,
				string.Empty,
				new string[0],
				dictionary,
				new List<s4sy.ItemTag>(),
				images);

			// Each source is applied in enumeration order to the item after it is created and
			// before it is returned.
			foreach (var observer in attributeSources)
			{
				observer.Apply(result);
			}

			return result;
		}

		private static SystemDefinitionWrapper CreateBundle(IMediaInfo mediaInfo)
		{
			return new SystemDefinitionWrapper(mediaInfo.Data, mediaInfo.Attributes);
		}

		private s4sy.ItemImage CreateImage(IMediaInfo mediaInfo, string imagePrefix)
		{
			var result = imageFactory.CreateImage(
				mediaInfo.Thumbnail,
				System.Drawing.Imaging.ImageFormat.Png,
				string.Format("{0}_Banner468", imagePrefix),
				new[]
				{
					"logo",
					"banner"
				});

			return result;
		}

		private readonly s4sy.ItemFactory itemFactory;
		private readonly s4sy.ImageFactory imageFactory;
		private readonly IEnumerable<IAttributeSource> attributeSources;
		private readonly IBundleHasher hashFactory;
		private readonly s4sy.DataTypeDescriptor dataType;
	}

	[System.ComponentModel.Composition.Export]
	public class TempDrive : INamedMetric
	{
		public TempDrive()
		{
			TempFolder = Path.GetTempPath();
		}

		public string TempFolder
		{
			get { return tempFolder; }
			private set { tempFolder = value; }
		}

		public long AvailableFreeSpace
		{
			get
			{
				var drives = DriveInfo.GetDrives();

				// Single throws unless exactly one drive's name occurs within the temp path.
				var drive = drives.Single(candidate => TempFolder.Contains(candidate.ToString()));

				return drive.AvailableFreeSpace;
			}
		}

		private string tempFolder;
	}

	internal class ImageStitcher : IImageCompositor
	{
		public System.Drawing.Bitmap StitchImages(System.Drawing.Bitmap first, System.Drawing.Bitmap second, AlignmentMode alignment)
		{
			ThrowIfNull(first);
			ThrowIfNull(second);

			if (alignment == AlignmentMode.Horizontal)
			{
				// Side by side: inputs of 100x50 and 80x40 give a 180x50 result with the second
				// image starting at x = 100, since the height comes from the first image only.
				var result = new System.Drawing.Bitmap(first.Width + second.Width, first.Height);

				using (var graphics = System.Drawing.Graphics.FromImage(result))
				{
					graphics.DrawImage(first, 0, 0);
					graphics.DrawImage(second, first.Width, 0);
				}

				return result;
			}

			else
			{
				// Stacked: the width comes from the first image, and the second image starts at y
				// = first.Height.
				var result = new System.Drawing.Bitmap(first.Width, first.Height + second.Height);

				using (var graphics = System.Drawing.Graphics.FromImage(result))
				{
					graphics.DrawImage(first, 0, 0);
					graphics.DrawImage(second, 0, first.Height);
				}

				return result;
			}
		}

		private static void ThrowIfNull(object value)
		{
			if (value == null)
				throw new ArgumentNullException();
		}
	}
}
