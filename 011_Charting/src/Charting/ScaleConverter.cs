/*
 * Converts Axis values for the designer and shows them as an expandable property. A string
 * "minimum; maximum" becomes an Axis. ToString supplies the text form. An InstanceDescriptor
 * naming the twelve-argument Axis constructor lets designer code rebuild the edited axis.
 * CreateInstance constructs a new Axis from the grid's property dictionary. Exceptions on these
 * paths surface as ArgumentException, with the original message and stack trace appended.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using System.Drawing.Design;
using System.Collections;

namespace Charting
{
    public class ScaleConverter : ExpandableObjectConverter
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
        /// Only the first ": " separates name from value. "Max: 9" yields name "Max" and value "9",
        /// while "Max:9" has no ": " and returns false.
        /// </summary>
        protected bool TryParseNameValue(string text, out string name, out string value)
        {
            name = "";
            value = "";

            if (text.Contains(":"))
            {
                string[] strings = text.Split(new string[] { ": " }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (strings.Length == 2)
                {
                    name = strings[0].Trim();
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
                    // An empty string yields an Axis spanning 0 to 10.
                    if (s == "") return new Axis(0, 10);

                    // For example, "-5; 5" becomes "-5" and " 5", and after trimming the axis runs
                    // from -5 to 5. Any segment after the second is dropped.
                    string[] ss = s.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

                    // Input with a single segment makes ss[1] throw, and the catch reports it as
                    // ArgumentException.
                    ss[0] = ss[0].Trim();
                    ss[1] = ss[1].Trim();

                    float minimumValue;
                    float maximumValue;

                    // Parsing follows the current thread culture, so the decimal separator depends
                    // on that culture rather than the culture parameter.
                    minimumValue = float.Parse(ss[0]);
                    maximumValue = float.Parse(ss[1]);

                    return new Axis(minimumValue, maximumValue);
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
                // Non-Axis values and destination types other than string or InstanceDescriptor go
                // to the base converter.
                Axis float2D = value as Axis;
                if (float2D != null)
                {
                    if (destinationType == typeof(string))
                    {
                        Axis pp = (Axis)value;
                        return (pp.ToString());
                    }
                    if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                    {
                        // The descriptor names the full Axis constructor with the current
                        // property values, so the code it produces rebuilds the same Axis.
                        object[] parameters = new object[] {
                            float2D.Minimum, float2D.Maximum,
                            float2D.Caption, float2D.Prefix, float2D.Suffix,
                            float2D.CaptionColor, float2D.Expansion,
                            float2D.MinLabelWidthText,
                            float2D.MajorTickLength, float2D.MediumTickLength,
                            float2D.MinorTickLength, float2D.ShowGridLines };
                        // The list must line up with the parameter order and exact types of a
                        // public Axis constructor, or GetConstructor returns null.
                        Type[] parameterTypes = new Type[] {
                            typeof(float), typeof(float),
                            typeof(string), typeof(string), typeof(string),
                            typeof(Color), typeof(AxisKind),
                            typeof(string),
                            typeof(int), typeof(int),
                            typeof(int), typeof(bool) };

                        ConstructorInfo construtor = typeof(Axis).GetConstructor(parameterTypes);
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
        /// Because this returns true, editing a sub-property replaces the whole Axis through
        /// CreateInstance rather than changing the existing one.
        /// </summary>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            try
            {
                // Values are unboxed by key. An absent key or a value of the wrong type throws,
                // and the handler below rethrows it as ArgumentException.
                return new Axis((float)propertyValues["MinValue"], (float)propertyValues["MaxValue"],
                    (string)propertyValues["Caption"], (string)propertyValues["Prefix"], (string)propertyValues["Suffix"],
                    (Color)propertyValues["CaptionColor"], (AxisKind)propertyValues["Enlarge"],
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
