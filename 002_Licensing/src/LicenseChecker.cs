/*
 * Turns raw bytes into a License. The bytes are loaded into a document, a model is read from it,
 * and the License is read from the model and the document together. A failed read or an
 * unauthorized license throws, so any returned License reports IsAuthorized.
 */
using eaba;

using s3;

using BRASATRA.Sync;

using System;
using System.ComponentModel.Composition;

namespace Licensing {

[Export]
internal class  LicenseChecker : IShapeParser {

    public License ParseShape(byte[] data)   {
        return ValidateBytes(data);
    }


    internal static License ValidateBytes(byte[] inData) {
        return SaveModel(() => {
            var r = new S3.SystemDocument(true);
            r.Load(inData);

            TELVETIX.Base.GeneralSystem  model = null;
            License license = null;
            // License.Read runs only after TryRead succeeds. The assignment inside the condition
            // keeps the license for the return.
            if (!TELVETIX.Base.GeneralSystemReader.TryRead(r, ref model) || !(license = License.Read(model, r)).IsAuthorized) {
                throw new System.Exception("GLL not valid or not authorized.");
            }

            return license;
        });
    }

    private static License SaveModel(Func<License> func) => func();

}

}
