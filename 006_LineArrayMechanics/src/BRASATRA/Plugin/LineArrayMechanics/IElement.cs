using System;

namespace BRASATRA.Plugin.LineArrayMechanics
{
    public interface IElement
    {
        /// <summary>
        /// Identifies the element's type, separate from its display Label.
        /// </summary>
        string TypeId { get; }
        string Label { get; }

        /// <summary>
        /// False marks an element that emits no sound, such as rigging or a spacer.
        /// </summary>
        bool HasAcousticSource { get; }

        /// <summary>
        /// Angle between the element and the next element in a line array.
        /// </summary>
        Angle AngleToNextElement { get; }

        /// <summary>
        /// Event that is fired when the AngleToNextElement for this
        /// element has changed.
        /// </summary>
        event Action AngleChanged;
    }
}
