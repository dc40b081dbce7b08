/*
 * Writes channel data over a sequence of frequencies to a file with a header, and reads frequency
 * responses from a file: ReadResponse takes a response object and returns an int, while
 * LoadResponse returns a response.
 */
using System.Collections.Generic;

namespace Licensing
{
    internal interface IExportWriter
    {
        void WriteChannels(System.Collections.Generic.IList<s4si.ChannelData> channels, System.Collections.Generic.IEnumerable<double> frequencies, string filePath, string header);
        int ReadResponse(string filePath, s3.FrequencyResponse response);
        s3.FrequencyResponse LoadResponse(string filePath);
    }
}
