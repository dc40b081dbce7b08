/*
 * Wraps one media item as a definition entry that the importer can test and apply. The constructor
 * copies descriptive fields from the media and decides license validity by parsing the media data
 * and checking it with the path checker. It then builds a server record from the media and reads
 * the compatibility flag from that record. Apply sends an update command for the record to the
 * local server. The exported factory passes its injected dependencies to each new entry.
 */
using System.ComponentModel.Composition;
using System.Drawing;
namespace Licensing
{
	internal class ServerEntry : global::Licensing.IImageInfo
	{
		private readonly global::s4sy.ICommandObjectFactory commandObjectFactory;
		private readonly global::s4sy.ILocalServer localServer;
		private readonly global::s4sy.IQueryResult serverItem;
		private global::Licensing.IMediaInfo mediaInfo;
		private bool isBundleCompatible;
		private bool hasFocusCompatibilityV3;
		private string bundleId;
		private string version;
		private string vendor;
		private string description;
		private global::System.Drawing.Image thumbnail;
		public ServerEntry(global::Licensing.IMediaInfo media, global::Licensing.IPathChecker pathChecker, global::Licensing.IRecordReader recordReader, global::s4sy.ICommandObjectFactory commandObjectFactory, global::s4sy.ILocalServer localServer)
		{
			this.localServer = localServer;
			// The properties are mapped as written here: BundleId holds the media file path,
			// Version holds the name, Vendor holds the author and Description holds the version
			// text.
			this.BundleId = media.FilePath;
			this.Version = media.Name;
			this.Vendor = media.Author;
			this.Description = media.VersionText;
			this.Thumbnail = media.Thumbnail;
			this.commandObjectFactory = commandObjectFactory;
			this.MediaInfo = media;
			// Parsing and checking happen during construction, so any exception they raise escapes
			// from the constructor.
			this.IsBundleCompatible = pathChecker.IsValid(global::Licensing.SystemDefinitionService.GetOrParseDefinition(media.Data));
			this.serverItem = recordReader.CreateItem(this.MediaInfo);
			// Only the exact lowercase string "true" counts as compatible. Any other value leaves
			// the flag false.
			this.HasFocusCompatibilityV3 = this.serverItem.Flags["FocusCompatibilityV3_1_13"] == "true";
		}
		private global::Licensing.IMediaInfo MediaInfo
		{
			get
			{
				return this.mediaInfo;
			}
			set
			{
				this.mediaInfo = value;
			}
		}
		public bool IsBundleCompatible
		{
			get
			{
				return this.isBundleCompatible;
			}
			private set
			{
				this.isBundleCompatible = value;
			}
		}
		public bool HasFocusCompatibilityV3
		{
			get
			{
				return this.hasFocusCompatibilityV3;
			}
			private set
			{
				this.hasFocusCompatibilityV3 = value;
			}
		}
		/// <summary>
		/// Comes from the server record's Id rather than from the media, and the import uses it to
		/// look for an existing copy.
		/// </summary>
		public string BundleName
		{
			get
			{
				return this.serverItem.Id;
			}
		}
		public string BundleId
		{
			get
			{
				return this.bundleId;
			}
			private set
			{
				this.bundleId = value;
			}
		}
		public string Version
		{
			get
			{
				return this.version;
			}
			private set
			{
				this.version = value;
			}
		}
		public string Vendor
		{
			get
			{
				return this.vendor;
			}
			private set
			{
				this.vendor = value;
			}
		}
		public string Description
		{
			get
			{
				return this.description;
			}
			private set
			{
				this.description = value;
			}
		}
		public global::System.Drawing.Image Thumbnail
		{
			get
			{
				return this.thumbnail;
			}
			private set
			{
				this.thumbnail = value;
			}
		}
		public void Apply()
		{
			// Executes an update command built fresh for each call against the record created in
			// the constructor.
			this.localServer.Execute(this.commandObjectFactory.CreateUpdate(), this.serverItem);
		}
	}
	[global::System.ComponentModel.Composition.Export]
	internal class ServerEntryFactory : global::Licensing.IItemLookup
	{
		private readonly global::Licensing.IPathChecker pathChecker;
		private readonly global::Licensing.IRecordReader recordReader;
		private readonly global::s4sy.ICommandObjectFactory commandObjectFactory;
		private readonly global::s4sy.ILocalServer localServer;
		public ServerEntryFactory(global::Licensing.IPathChecker pathChecker, global::Licensing.IRecordReader recordReader, global::s4sy.ICommandObjectFactory commandObjectFactory, global::s4sy.ILocalServer localServer)
		{
			this.localServer = localServer;
			this.commandObjectFactory = commandObjectFactory;
			this.recordReader = recordReader;
			this.pathChecker = pathChecker;
		}
		public global::Licensing.IImageInfo Create(global::Licensing.IMediaInfo media)
		{
			return new global::Licensing.ServerEntry(media, this.pathChecker, this.recordReader, this.commandObjectFactory, this.localServer);
		}
	}
}
