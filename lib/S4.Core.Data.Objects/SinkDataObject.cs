using BRASATRA.ObjectModel.Interfaces;

namespace S4.Core.Data.Objects
{
    /// <summary>
    /// A data object that stands for a plain value (a list of levels, a path source) among an agent's sources.
    /// </summary>
    public class SinkDataObject : Agents.DataObject
    {
        public SinkDataObject(object value, DataObjectType type)
            : base(type)
        {
            Value = value;
        }

        public object Value { get; }
    }
}
