/*
 * Finds a plug-in's metadata file among its files, parses it as UTF-8 XML and validates it against
 * a schema held as a resource string. Parse and schema errors are rethrown as general exceptions
 * that name the file and keep the cause as the inner exception. A plug-in without the file yields
 * a null document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace Licensing
{
    /// <summary>
    ///  Contains methods for handling metadata of plug-ins.
    /// </summary>
    internal static class MetadataValidator
    {
        /// <summary>
        ///  Extracts and returns the <see cref="XDocument"/> containing the metadata in the specified plugin assembly.
        /// </summary>
        /// <param name="files">Files of the plug-in</param>
        /// <returns><see cref="XDocument"/> containing the metadata in the specified plugin assembly.</returns>
        internal static s4co.Optional<XDocument> ParseMetadata(this IEnumerable<eaba.PluginFile> files)
        {
            // Either file name is accepted, but SingleOrDefault throws if the plug-in contains
            // both.
            var metadataFile = files.SingleOrDefault(file => file.Name == "config.xml" || file.Name == "plug-in_specification.xml");
            if (metadataFile == null) {
                return null as XDocument;
            }
            var text = Encoding.UTF8.GetString(metadataFile.Content);
            XDocument document;
            try
            {
                document = XDocument.Parse(text);

                Validate(document);
            }
            catch (XmlException exception)
            {
                // Parse errors are wrapped with the file name so the caller can tell which
                // metadata file failed.
                throw new Exception("Metadata document (" + metadataFile.Name + ") is not well-formed.", exception);
            }
            catch (XmlSchemaValidationException exception)
            {
                throw new Exception("Metadata document (" + metadataFile.Name + ") does not comply with the XML schema.", exception);
            }
            return document;
        }

        private static void Validate(XDocument document)
        {
            var schemas = new XmlSchemaSet();
            using (var reader = new StringReader(BRASATRA.Focus.Properties.Resources.ffrw))
            {
                schemas.Add(XmlSchema.Read(reader, s4ut.Discard.IgnoreTwo<object, ValidationEventArgs>));
            }
            schemas.Compile();
            // XDocument.Validate passes warnings to this handler as well as errors, so any
            // validation event, even a warning, throws and ends up in the schema catch in
            // ParseMetadata.
            document.Validate(schemas, (sender, args) => { throw new XmlSchemaValidationException(args.Message, args.Exception); });
        }
    }
}
