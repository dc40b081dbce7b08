/*
 * Converts RadialAxis values for the designer, as an expandable property. From a string it reads
 * "center; outer". To a string it uses RadialAxis.ToString. To an InstanceDescriptor it names the
 * full ten-argument constructor for code generation. CreateInstance rebuilds the axis from a
 * property-name dictionary. Each failure inside these paths is rethrown as ArgumentException
 * carrying the inner message and stack trace.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using System.Drawing.Design;
using System.Collections;

namespace Charting
{
    public class GaugeConverter : ExpandableObjectConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Splits on the first ": " only. For example, "Min: 5" gives label "Min" and value "5",
        /// while "a:b" or "Min: " yields one part and returns false.
        /// </summary>
        protected bool TryParseLabelValue(string text, out string label, out string value)
        {
            label = "";
            value = "";

            if (text.Contains(":"))
            {
                string[] strings = text.Split(new string[] { ": " }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (strings.Length == 2)
                {
                    label = strings[0].Trim();
                    value = strings[1];
                    return true;
                }
            }

            return false;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                try
                {
                    string s = (string)value;
                    // An empty string gives a default axis from 0 to 10 with labels on the left
                    // and right.
                    if (s == "") return new RadialAxis(0, 10, AnchorStyles.Left | AnchorStyles.Right);

                    // For example, "0; 100" splits into "0" and " 100", and trimming gives 0 and
                    // 100. Segments after the second are ignored.
                    string[] ss = s.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

                    // With fewer than two segments the indexing throws, and the catch below turns
                    // that into an ArgumentException.
                    ss[0] = ss[0].Trim();
                    ss[1] = ss[1].Trim();

                    float centerValue;
                    float outerValue;

                    // float.Parse here uses the current thread culture, not the culture argument.
                    centerValue = float.Parse(ss[0]);
                    outerValue = float.Parse(ss[1]);

                    // The text form carries only the two values, and the label anchors are fixed
                    // to Left and Right.
                    return new RadialAxis(centerValue, outerValue, AnchorStyles.Left | AnchorStyles.Right);
                }
                catch (Exception e)
                {
                    throw new ArgumentException("The arguments were not valid: " + e.Message + e.StackTrace);
                }
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }

            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            try
            {
                // A value that is not a RadialAxis, or any other destination type, falls through
                // to the base converter.
                RadialAxis float2D = value as RadialAxis;
                if (float2D != null)
                {
                    if (destinationType == typeof(string))
                    {
                        RadialAxis pp = (RadialAxis)value;
                        return (pp.ToString());
                    }
                    if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                    {
                        // Points the designer at the full RadialAxis constructor with the current
                        // values, so the generated code rebuilds the edited gauge.
                        object[] parameters = new object[] { float2D.CenterValue, float2D.OuterValue,
                            float2D.LabelAxes, float2D.Suffix, float2D.Prefix, float2D.MinLabelWidthText,
                            float2D.MajorTickLength, float2D.MediumTickLength, float2D.MinorTickLength,
                            float2D.ShowGridLines };
                        // These types must match a public RadialAxis constructor exactly.
                        // GetConstructor returns null when no constructor matches.
                        Type[] parameterTypes = new Type[] { typeof(float), typeof(float), typeof(AnchorStyles),
                            typeof(string), typeof(string), typeof(string), typeof(int), typeof(int), typeof(int),
                            typeof(bool) };

                        ConstructorInfo construtor = typeof(RadialAxis).GetConstructor(parameterTypes);
                        return new System.ComponentModel.Design.Serialization.InstanceDescriptor(construtor, parameters);
                    }

                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
            catch (Exception e)
            {
                throw new ArgumentException("The arguments were not valid: " + e.Message + e.StackTrace);
            }

        }

        /// <summary>
        /// Returning true makes the property grid build a fresh RadialAxis through CreateInstance
        /// whenever a sub-property is edited.
        /// </summary>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            try
            {
                // Each entry is unboxed to its exact type. A missing key gives null, and unboxing
                // null throws, which is wrapped below like any type mismatch.
                return new RadialAxis((float)propertyValues["CenterValue"], (float)propertyValues["OuterValue"],
                    (AnchorStyles)propertyValues["LabelPositions"],
                    (string)propertyValues["Suffix"], (string)propertyValues["Prefix"],
                    (string)propertyValues["ReferenceLabel"],
                    (int)propertyValues["MajorTickLength"], (int)propertyValues["MediumTickLength"],
                    (int)propertyValues["MinorTickLength"], (bool)propertyValues["GridVisible"]);
            }
            catch (Exception e)
            {
                throw new ArgumentException("The arguments were not valid: " + e.Message + e.StackTrace);
            }
        }
    }
}
