/*
 * Read-only record of a plugin file's bytes, name and hash, as FileBundleReader creates it. The
 * setters are private and run only in the constructor, which rejects null for each of the three
 * values. The byte array reference is stored as given, so the caller and this record share the
 * same array.
 */
namespace Licensing
{
    using global::Geometry;

    internal class PluginFileBundle : IRecordData
    {
        private byte[] systemBytes;
        private string fileName;
        private string hash;

        public PluginFileBundle(byte[] systemBytes, string fileName, string hash){
            ArgumentGuard.ThrowIfNullNamed(systemBytes, "genSystemBytes");
            ArgumentGuard.ThrowIfNullNamed(fileName, "filename");
            ArgumentGuard.ThrowIfNullNamed(hash, "hash");
            this.SystemBytes=systemBytes;
            this.FileName=fileName;
            this.Hash=hash;
        }

        public byte[] SystemBytes{get{
            return this.systemBytes;
        }
            private set{
                this.systemBytes=value;
            }
        }

        public string FileName{get{
            return this.fileName;
        }
            private set{
                this.fileName=value;
            }
        }

        public string Hash{get{
            return this.hash;
        }
            private set{
                this.hash=value;
            }
        }

        public override string ToString(){
            return "Filename : "+this.FileName+" | ID : "+this.Hash;
        }
    }
}
