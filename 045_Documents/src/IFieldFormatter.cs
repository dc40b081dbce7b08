/*
 * Turns an IFormatContext into a formatted string value.
 */
using s4lo;

namespace Documents
{
    public interface IFieldFormatter
    {
        string FormatValue(IFormatContext entity);
    }
}
