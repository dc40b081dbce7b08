using System;

namespace Licensing
{
    /// <summary>
    /// The global network, stored in the project file.
    /// </summary>
    internal class GlobalNetwork : s4lo.IPersistable, s4lo.IColorDescribable, s4lo.IColorPersistable, s4lo.IColorWriter
    {
        /// <summary>Type name.</summary>
        private const string TypeName = "S4.Focus.Model.GlobalNetwork";

        /// <summary>Folder within the TOC.</summary>
        private const string FolderName = "VEQ";

        /// <summary>Backing field for the network</summary>
        private s4gvm.FilterBank network;

        /// <summary>Unique identifier of this object</summary>
        private readonly EventRunner.ObjectId id = new EventRunner.ObjectId();

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalNetwork" /> class.
        /// </summary>
        public GlobalNetwork()
        {
            // The public constructor creates an empty network; Bind replaces it when loading.
            network = new s4gvm.FilterBank(new s4si.FilterBankProcessor());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalNetwork" /> class.
        /// </summary>
        /// <param name="notLog">Only distinguishes this constructor from the public one.</param>
        private GlobalNetwork(bool notLog)
        {
        }

        /// <summary>
        /// Gets the network.
        /// </summary>
        /// <value>The network.</value>
        public s4gvm.FilterBank Network
        {
            get
            {
                return network;
            }
        }

        /// <summary>
        /// Gets the unique identifier of this object.
        /// </summary>
        /// <value>The unique identifier.</value>
        public EventRunner.ObjectId Id
        {
            get
            {
                return id;
            }
        }

        /// <summary>
        /// Gets the type name of this object.
        /// </summary>
        /// <value>The type name.</value>
        public string SerializationName
        {
            get
            {
                return TypeName;
            }
        }

        /// <summary>
        /// Gets the stored version.
        /// </summary>
        /// <value>The stored version.</value>
        public s4lo.FormatVersion Descriptor
        {
            get
            {
                // Every instance reports the same version, StoredVersion.
                return StoredVersion;
            }
        }

        /// <summary>
        /// Loads the data into this instance of <see cref="GlobalNetwork" />.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="fileVersion">The key.</param>
        /// <param name="writerLogFunc">The read context.</param>
        /// <exception cref="InvalidCastException">.</exception>
        public void Load(s4lo.IDataStore reader, s4lo.KeyPath fileVersion, s4lo.LoadState writerLogFunc)
        {
            // The data sits under the given key plus the folder name; the result is cast, so data
            // of another type throws InvalidCastException.
            network = (s4gvm.FilterBank)s4lo.ColorServices.Read(reader, fileVersion + FolderName, writerLogFunc);
        }

        /// <summary>
        /// Saves the network data.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="fileVersion">The key.</param>
        /// <param name="saveTo">The writer.</param>
        public void Save(s4lo.IDataStore reader, s4lo.KeyPath fileVersion, s4lo.SaveState saveTo)
        {
            // Written under the same key and folder name that Load reads.
            s4lo.ColorServices.Write(network, reader, fileVersion + FolderName, saveTo);
        }

        /// <summary>
        /// Registers the factory to create this type on demand.
        /// </summary>
        internal static void RegisterFactory()
        {
            // Links the type name and version to a factory so stored data can create instances on
            // demand.
            s4lo.ColorServices.Register(TypeName, StoredVersion, CreateInstance);
        }

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <returns>The new instance.</returns>
        private static s4lo.IPersistable CreateInstance()
        {
            return new GlobalNetwork(false);
        }

        /// <summary>
        /// The version of the stored data.
        /// </summary>
        private static readonly s4lo.FormatVersion StoredVersion = new s4lo.FormatVersion(1, 0);
    }
}
