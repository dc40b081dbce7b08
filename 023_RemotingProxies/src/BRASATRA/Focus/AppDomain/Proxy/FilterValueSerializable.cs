/*
 * Copies an IFilterValue's frequency and complex value into a serializable object, so the data can
 * be serialized without the source object.
 */
using System;

namespace BRASATRA.Focus.AppDomain.Proxy
{
    [Serializable()]
    class FilterValueSerializable : SoundSources.DllInterfaceTypes.IFilterValue
    {
        private readonly System.Numerics.Complex _value;
        private readonly double _frequency;

        /// <summary>
        /// Both values are read once here, so later changes to the source are not seen; a null
        /// argument throws NullReferenceException.
        /// </summary>
        public FilterValueSerializable(SoundSources.DllInterfaceTypes.IFilterValue gall)
        {
            _value = gall.Value;
            _frequency = gall.FrequencyHz;
        }

        public double FrequencyHz => _frequency;
        public System.Numerics.Complex Value => _value;
    }
}
