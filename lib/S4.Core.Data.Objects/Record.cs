using System;

namespace S4.Core.Data.Objects
{
    /// <summary>
    /// One change to a loudspeaker project's objects (a new position, orientation, configuration or
    /// level of a sample, a box added ...), made by the object it concerns and applied to the
    /// project's <see cref="ObjectExtent"/> later, alone or with the others of its batch.
    /// </summary>
    public class Record
    {
        private readonly Action<ObjectExtent> change;

        public Record(Action<ObjectExtent> change)
        {
            this.change = change;
        }

        public void ApplyTo(ObjectExtent extent)
        {
            change(extent);
        }
    }
}
