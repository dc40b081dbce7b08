/*
 * Lets a PointF property be shown in a property grid as text of the form "X; Y" and expanded into
 * its X and Y fields. Because the base class exposes those fields as sub-properties and
 * GetCreateInstanceSupported returns true, editing either field causes the point to be rebuilt
 * through CreateInstance from the dictionary of field values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

namespace Charting
{
    /// <summary>
    /// Converter class for PointF values
    /// </summary>
    public class PointFConverter : ExpandableObjectConverter
    {
        #region StandardConverter
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(System.String)) return true;
            return base.CanConvertTo(context, destinationType);
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(System.String))
            {
                PointF p = (PointF)value;
                // Each coordinate is formatted with the current culture, so the separator and the
                // decimal mark depend on it.
                return p.X.ToString() + "; " + p.Y.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
        #endregion

        #region My own conversion
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) { return true; }
        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            if (propertyValues == null) return null;
            // Each entry must already be a boxed float, since the unboxing cast throws for any
            // other type.
            return new PointF((float)propertyValues["X"], (float)propertyValues["Y"]);
        }
        #endregion

    }

}
