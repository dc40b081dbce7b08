/*
 * Reads the XML file at the given path, deserializes its "root" element into an Entity, and
 * rethrows any failure as InvalidOperationException naming the path.
 */
using System;
using s4lo;

namespace Documents
{
    public static class EntityLoader
    {
        public static Entity LoadEntity(string path)
        {
            try
            {
                XmlLoader filter = new XmlLoader();
                filter.Load(path, false);

                return (Entity)EntitySerializer.Read(filter, new ElementName("root"), new ReaderOptions());
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException($@"Failed to load entity from {path}", ex);
            }
        }
    }
}
