/*
 * Re-publishes every stored system definition item of version 0.1 under the data type descriptor
 * injected here. For each item the query finds, it builds a replacement with a freshly computed
 * hash and converted images. It then sends a remove command for the original and an update command
 * for the replacement, both to the local server. The item's data, flags, tags and text fields
 * carry over unchanged.
 */
namespace Licensing
{
    using BRASATRA.Focus.Sync;
    using FileBundles;
    using s4sy;
    using global::Geometry;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Linq;

    internal class SystemDataTypePublisher
    {
        /// <summary>
        /// These constants hold the same key and value literals that QuerySystemDefinitions uses.
        /// </summary>
        public const string DataTypeNameKey="DataType.Name";
        public const string DataTypeVersionKey="DataType.Version";
        public const string SystemDefinitionName="System Definition";
        public const string InitialVersion="0.1";
        private readonly ILocalServer localServer;
        private readonly IStandardQueryFactory queryFactory;
        private readonly ItemFactory itemFactory;
        private readonly ImageFactory imageFactory;
        private readonly IBundleHasher hashFactory;
        private readonly DataTypeDescriptor dataType;
        private readonly ICommandObjectFactory commandFactory;

        public SystemDataTypePublisher(ILocalServer localServer, IStandardQueryFactory queryFactory, ICommandObjectFactory commandFactory, ItemFactory itemFactory, ImageFactory imageFactory, IBundleHasher hashFactory, DataTypeDescriptor dataType){
            ArgumentGuard.ThrowIfNullNamed(localServer, "localServer");
            ArgumentGuard.ThrowIfNullNamed(queryFactory, "queryObjectFactory");
            ArgumentGuard.ThrowIfNullNamed(commandFactory, "commandObjectFactory");
            ArgumentGuard.ThrowIfNullNamed(itemFactory, "itemFactory");
            ArgumentGuard.ThrowIfNullNamed(imageFactory, "imageFactory");
            ArgumentGuard.ThrowIfNullNamed(hashFactory, "hashFromFileBundle");
            ArgumentGuard.ThrowIfNullNamed(dataType, "dataType");
            this.localServer=localServer;
            this.queryFactory=queryFactory;
            this.commandFactory=commandFactory;
            this.itemFactory=itemFactory;
            this.imageFactory=imageFactory;
            this.hashFactory=hashFactory;
            this.dataType=dataType;
        }

        public void PublishAll(){
            // The replacement is built before the original is removed, so an exception while
            // building it leaves the original in place.
            foreach(var item in this.QuerySystemDefinitions()){
                IQueryResult updated=this.CreateUpdatedItem(item);
                this.ExecuteOnOriginal(item);
                this.ExecuteOnUpdated(updated);
            }
        }

        private IEnumerable<IQueryResult> QuerySystemDefinitions(){
            var query=this.queryFactory.CreateForCriteria();
            // Both conditions must match, so only version 0.1 system definitions are selected.
            query.AddCondition("DataType.Name", "System Definition");
            query.AddCondition("DataType.Version", "0.1");
            return this.localServer.Execute(query);
        }

        private void ExecuteOnOriginal(IQueryResult item){
            this.localServer.Execute(this.commandFactory.CreateRemoveCommand(), item);
        }

        private void ExecuteOnUpdated(IQueryResult item){
            this.localServer.Execute(this.commandFactory.CreateUpdate(), item);
        }

        private IQueryResult CreateUpdatedItem(IQueryResult item){
            // Formats are stored by name and turned back into ImageFormat through
            // ImageFormatConverter; ToArray converts all images now rather than lazily.
            IEnumerable<ItemImage> images=item.Images.Select(image => this.imageFactory.CreateImage(image.Picture, (ImageFormat)new ImageFormatConverter().ConvertFrom(image.FormatName), image.Name, image.Tags)).ToArray();

            SystemDefinitionWrapper genSystemToBundle=item.Data as SystemDefinitionWrapper;
            // Every file in this bundle gets the empty name, unlike FileBundleReader, which uses
            // the real file name.
            string filename=string.Empty;
            // Dependency bytes become extra bundle files, in the dictionary's enumeration order,
            // after the main definition bytes.
            var otherFiles=genSystemToBundle.Dependencies.Values.Select(bytes => new BundleFile(filename, bytes)).ToArray<IBundleFile>();
            var firstFile=new BundleFile(filename, genSystemToBundle.Data);
            string hash=this.hashFactory.ComputeHash(new FileBundle(BundleType.Gll, firstFile, otherFiles));
            // Only the hash and the data type change; every other field is taken from the original
            // item.
            return this.itemFactory.CreateItem(hash, item.Data, item.Creator, item.Version, this.dataType, item.Name, item.Description, item.Names, item.Flags, item.Tags, images);
        }
    }
}
