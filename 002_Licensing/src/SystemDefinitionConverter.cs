/*
 * Turns query results that carry a system definition into cached IMediaInfo objects, and registers
 * itself as LibraryLoader.Host while alive. Convert checks the item and returns the cached object
 * for its Id if one exists. Otherwise it builds a ProjectFile from the item's flags, metadata,
 * data and first image, copies the dependency blobs into its attributes and caches it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Globalization;
using S4.Core;
using BRASATRA.Focus.Model;
using FileBundles;
using S4.Core.Data.Objects;
using s4sy;

namespace Licensing
{
    internal class SystemDefinitionConverter : IScopeHandle, IDisposable
    {
        private readonly ConcurrentCache<string, IMediaInfo> cache;

        public SystemDefinitionConverter()
        {
            this.cache = new ConcurrentCache<string, IMediaInfo>();
            // Registers this instance globally. Dispose clears the registration while it still
            // points to this instance, and a newer instance replaces this one.
            LibraryLoader.Host = this;
        }

        public IMediaInfo Convert(IQueryResult item)
        {
            ValidateItem(item);

            // The cache is keyed only by Id, so a later item with the same Id gets the first
            // item's object even if its data differs.
            Optional<IMediaInfo> result = this.cache.TryGet(item.Id);
            if (result.HasValue)
            {
                return result.Value;
            }
            return this.CreateMediaInfo(item);
        }

        public void Dispose()
        {
            if (ReferenceEquals(LibraryLoader.Host, this))
            {
                LibraryLoader.Host = null;
            }
        }

        private IMediaInfo CreateMediaInfo(IQueryResult item)
        {
            // Item.Data must be a SystemDefinitionWrapper; any other type fails the cast.
            SystemDefinitionWrapper bundle = (SystemDefinitionWrapper)item.Data;
            byte[] data = bundle.Data;
            Dictionary<string, byte[]> attributes = bundle.Dependencies;
            SystemDefinitionType systemDefinitionType = GetSystemDefinitionType(item);
            // The type lookup and the image fetch run before the bitmap exists, so a failure in
            // either leaves nothing to release. First throws when the item has no images.
            Bitmap bitmap = new Bitmap(GetFirstImage(item).Picture);
            IMediaInfo result;
            try
            {
                string fileName = item.Flags["filename"];
                string name = item.Name;
                string creator = item.Creator;
                // Parsed with the invariant culture, so "1.5" yields 1.5 on any machine.
                double version = double.Parse(item.Version, CultureInfo.InvariantCulture);
                DateTime date = item.Date;
                string description = string.Empty;
                SystemDefinitionType type = systemDefinitionType;
                byte[] content = data;
                string id = item.Id;
                IMediaInfo mediaInfo = new ProjectFile(fileName, name, creator, version, date, bitmap, description, type, content, id);
                foreach (KeyValuePair<string, byte[]> current in attributes)
                {
                    mediaInfo.Attributes.Add(current.Key, current.Value);
                }
                // The object is cached only after all attributes are added, so a failure above
                // never leaves a partly filled object in the cache.
                this.cache.Add(item.Id, mediaInfo);
                result = mediaInfo;
            }
            catch
            {
                // On any failure inside the try, the new bitmap is released before the exception
                // is rethrown; on success the bitmap is handed to the ProjectFile.
                bitmap.Dispose();
                throw;
            }
            return result;
        }

        private static ItemImage GetFirstImage(IQueryResult item)
        {
            return item.Images.First<ItemImage>();
        }

        private static SystemDefinitionType GetSystemDefinitionType(IQueryResult item)
        {
            SystemDefinitionType systemDefinitionType = SystemTypeMapper.ParseSystemType(item.Flags["soundSourceType"]);
            // A soundSourceType flag that parses to Unknown stops the conversion with an
            // ArgumentException.
            if (systemDefinitionType == SystemDefinitionType.Unknown)
            {
                throw new ArgumentException("The item needs a tag declaring the type of the system definition to be converted to a valid system definition.");
            }
            return systemDefinitionType;
        }

        private static void ValidateItem(IQueryResult item)
        {
            // The checks run in this order. A null Version or Flags raises ArgumentNullException
            // naming that member, while null Data raises ArgumentException.
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            if (item.Data == null)
            {
                throw new ArgumentException("An item without data can not be converted to a valid system definition.");
            }
            if (item.Version == null)
            {
                throw new ArgumentNullException("item.Version");
            }
            if (item.Flags == null)
            {
                throw new ArgumentNullException("item.Flags");
            }
        }
    }
}
