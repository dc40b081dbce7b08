/*
 * Builds a queryable item from a raw plugin record. The record's bytes are parsed into a license,
 * which feeds the descriptor, the flags and the banner images. The same bytes are also wrapped,
 * with no dependencies, as the item's data. Flags are collected into one dictionary, and a
 * combined flag is then computed from the keys the result builder requires and added to it.
 * Everything goes to the item factory together with the record's hash and the fixed data type.
 */
namespace Licensing
{
    using FileBundles;
    using s4fsg;
    using s4lo;
    using s4sy;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [System.ComponentModel.Composition.Export]
    internal class PackageBuilder : IRecordLookup
    {
        private readonly ItemFactory itemFactory;
        private readonly IWrapperFactory bundleSourceFactory;
        private readonly IShapeParser shapeParser;
        private readonly IModelDescriptorFactory descriptionMapper;
        private readonly IFlagFactory fileNameEntryFactory;
        private readonly IItemEvaluator soundSourceTypeProvider;
        private readonly SpeakerProfiles.IFlagProvider systemRoleMapper;
        private readonly IEntryNamer licenseEntryProvider;
        private readonly IGroupNamer resultBuilder;
        private readonly IBannerGenerator imageSource;
        private readonly INameProvider metadataProvider;
        private readonly DataTypeDescriptor dataType;
        private readonly ImageFactory imageFactory;

        public PackageBuilder(ItemFactory itemFactory, IWrapperFactory bundleSourceFactory, IShapeParser shapeParser, IModelDescriptorFactory descriptionMapper, IFlagFactory fileNameEntryFactory, IItemEvaluator soundSourceTypeProvider, SpeakerProfiles.IFlagProvider systemRoleMapper, IEntryNamer licenseEntryProvider, IGroupNamer resultBuilder, IBannerGenerator imageSource, INameProvider metadataProvider, DataTypeDescriptor dataType, ImageFactory imageFactory){
            this.itemFactory=itemFactory;
            this.bundleSourceFactory=bundleSourceFactory;
            this.shapeParser=shapeParser;
            this.descriptionMapper=descriptionMapper;
            this.fileNameEntryFactory=fileNameEntryFactory;
            this.soundSourceTypeProvider=soundSourceTypeProvider;
            this.systemRoleMapper=systemRoleMapper;
            this.licenseEntryProvider=licenseEntryProvider;
            this.resultBuilder=resultBuilder;
            this.imageSource=imageSource;
            this.metadataProvider=metadataProvider;
            this.dataType=dataType;
            this.imageFactory=imageFactory;
        }

        /// <summary>
        /// The license is parsed once and shared by every step below, so all flags describe the
        /// same parse.
        /// </summary>
        public IQueryResult BuildPackage(IRecordData record){
            eaba.License license=this.shapeParser.ParseShape(record.SystemBytes);
            ISystemDefinitionWrapper bundle=this.bundleSourceFactory.CreateWrapper(record.SystemBytes, new Dictionary<string, byte[]>());
            IModelDescriptor description=this.descriptionMapper.CreateDescriptor(license);
            // No names are attached: the item gets an empty name list here and an empty tag list
            // below.
            string[] names=new string[0];
            Dictionary<string, string> entries=this.CreateEntries(record.FileName, license);
            // Must run after CreateEntries, because the combined flag reads the values of its
            // required keys from that dictionary.
            ItemFlag combined=this.CreateCombinedEntry(entries);
            // Dictionary.Add throws if the combined key equals a key already present, so the
            // result builder's key must differ from all seven entry keys.
            entries.Add(combined.Key, combined.Value);
            // Select is lazy, so each banner becomes an image only when the sequence is
            // enumerated.
            IEnumerable<ItemImage> images=this.imageSource.CreateBanners(license).Select(new Func<IImageResource,ItemImage>(this.CreateImage));
            return this.itemFactory.CreateItem(record.Hash, bundle, description.Label, description.Text, this.dataType, description.Value, "", names, entries, new List<ItemTag>(), images);
        }

        private ItemFlag CreateCombinedEntry(Dictionary<string, string> entries){
            // Throws KeyNotFoundException if a required key is not among the entries.
            var namesAndLicenses=this.resultBuilder.RequiredKeys.Select(key => new ItemFlag(key,entries[key])).ToList();
            return this.resultBuilder.CreateResult(namesAndLicenses);
        }

        private Dictionary<string, string> CreateEntries(string fileName, eaba.License license){
            ItemFlag fileNameEntry=this.fileNameEntryFactory.CreateFilenameFlag(fileName);
            ItemFlag soundSourceTypeEntry=this.soundSourceTypeProvider.GetSoundSourceType(license);
            ItemFlag systemRoleEntry=this.systemRoleMapper.CreateFlag(license);
            ItemFlag licenseEntry=this.licenseEntryProvider.GetLicenseEntry(license);
            ItemFlag metadataEntry=this.metadataProvider.GetMetadataEntry(license);
            // A duplicate key in this initializer throws ArgumentException, so the provider keys
            // must differ from each other and from the two literal keys.
            return new Dictionary<string, string>
            {
                {
                    fileNameEntry.Key,
                    fileNameEntry.Value
                },
                {
                    soundSourceTypeEntry.Key,
                    soundSourceTypeEntry.Value
                },
                {
                    systemRoleEntry.Key,
                    systemRoleEntry.Value
                },
                {
                    "ExternalSpeakerDllVersion",
                    string.Empty
                },
                {
                    "hasExternals",
                    "false"
                },
                {
                    metadataEntry.Key,
                    metadataEntry.Value
                },
                {
                    licenseEntry.Key,
                    licenseEntry.Value
                }
            };
        }

        /// <summary>
        /// Tags are copied into an array before they are handed to the image factory.
        /// </summary>
        private ItemImage CreateImage(IImageResource source){
            return this.imageFactory.CreateImage(source.Picture, source.Format, source.Name, source.Tags.ToArray());
        }
    }
}
