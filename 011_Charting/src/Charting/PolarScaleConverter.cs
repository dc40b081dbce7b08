/*
 * Converts AngularAxis values to and from text for the property grid, and into constructor calls
 * for designer code. A string is read as two enum names separated by a semicolon, and it yields an
 * axis built from only those two values. Serialization and CreateInstance both go through the
 * twelve-argument AngularAxis constructor, so every setting is rebuilt at once. Being an
 * ExpandableObjectConverter, it lets the grid show the axis's sub-properties, and edits to them
 * come back through CreateInstance.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Collections;
using System.Drawing.Design;
using System.Collections.Generic;
using System.Drawing.Text;
using S3.GUI;

namespace Charting
{
    /// <summary>
    /// TypeConverter for AngularAxis.
    /// </summary>
    public class PolarScaleConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Converter from.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="sourceType"></param>
        /// <returns></returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }
        /// <summary>
        /// Split for string.
        /// </summary>
        /// <param name="val"></param>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        protected bool ParseKeyValue(string val, out string left, out string right)
        {
            left = ""; right = "";
            // Any text without a colon fails at once and leaves both outputs empty.
            if (!val.Contains(":"))
            {
                return false;
            }
            // The separator is colon plus space, and at most two parts are produced. So "Origin:
            // Right" gives "Origin" and "Right", while "a:b" passes the colon check but yields one
            // part and returns false. Only the key is trimmed; the value keeps its spacing.
            string[] parts = val.Split(new string[] { ": " }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2)
            {
                return false;
            }
            left = parts[0].Trim();
            right = parts[1];
            return true;
        }
        /// <summary>
        /// Converter from.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object ConvertFrom(ITypeDescriptorContext context,System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                try
                {
                    string s = (string)value;
                    // An empty string gives the default axis instead of failing.
                    if (s == "") return new AngularAxis(GeoOrientation.Right, PolarDirection.CounterClockWise);
                    // Empty entries are dropped, so "Right;;CounterClockWise" still gives two
                    // parts. Text with fewer than two parts makes splits[1] throw, and the catch
                    // turns that into an ArgumentException. Parts after the second are ignored.
                    string[] splits = s.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries); splits[0] = splits[0].Trim(); splits[1] = splits[1].Trim();
                    // Enum.Parse needs exact member names or numeric text. For example, "Right;
                    // CounterClockWise" becomes GeoOrientation.Right and
                    // PolarDirection.CounterClockWise. Unknown names throw and are wrapped like
                    // any other failure.
                    GeoOrientation i = (GeoOrientation)Enum.Parse(typeof(GeoOrientation), splits[0]); PolarDirection j = (PolarDirection)Enum.Parse(typeof(PolarDirection), splits[1]);
                    return new AngularAxis(i, j);
                }
                catch (System.Exception ex) { throw new ArgumentException("The arguments were not valid: " + ex.Message + ex.StackTrace); }
            }
            return base.ConvertFrom(context, culture, value);
        }
        /// <summary>
        /// Converter to.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            // Supporting InstanceDescriptor lets the designer serializer write a constructor call
            // for the axis into generated code.
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }
        /// <summary>
        /// Converter to.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            try
            {
                if (value is AngularAxis && destinationType == typeof(string))
                {
                    AngularAxis dgc = (AngularAxis)value;
                    // The string form is whatever AngularAxis.ToString produces, so ConvertFrom
                    // can read it back only if it follows the "orientation; direction" layout.
                    return dgc.ToString();
                }
                if (value is AngularAxis && destinationType == typeof(InstanceDescriptor))
                {
                    // The designer code uses the full AngularAxis constructor, so every
                    // property is passed through it. GetConstructor returns null if that
                    // constructor is absent.
                    AngularAxis dgc = (AngularAxis)value;
                    // The argument order must match the types array below one for one. Otherwise
                    // GetConstructor finds no match or binds values to the wrong parameters.
                    object[] parameteres = new object[] { dgc.Orientation, dgc.Direction, dgc.Intervals, dgc.WrapNegative, dgc.SignedLabels, dgc.Suffix, dgc.Prefix, dgc.MinLabelWidthText, dgc.MajorTickLength, dgc.MediumTickLength, dgc.MinorTickLength, dgc.ShowGridLines };
                    Type[] types = new Type[] { typeof(GeoOrientation), typeof(PolarDirection), typeof(ChartIntervals), typeof(bool), typeof(bool), typeof(string), typeof(string), typeof(string), typeof(int), typeof(int), typeof(int), typeof(bool) };
                    ConstructorInfo ci = typeof(AngularAxis).GetConstructor(types);
                    return new InstanceDescriptor(ci, parameteres);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
            catch (Exception ex) { throw new ArgumentException("The arguments were not valid: " + ex.Message + ex.StackTrace); }
        }
        /// <summary>
        /// Create instance.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            // Returning true makes the property grid rebuild the whole axis through CreateInstance
            // whenever one of its sub-properties is edited.
            return true;
        }
        /// <summary>
        /// Create instance.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="propertyValues"></param>
        /// <returns></returns>
        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            try
            {
                // Each entry is looked up by key and cast to the matching constructor parameter.
                // If an entry is missing or has another type, the lookup or cast throws, and the
                // catch rethrows it as an ArgumentException with the original message and stack
                // trace appended.
                return new AngularAxis((GeoOrientation)propertyValues["Origin"], (PolarDirection)propertyValues["Direction"], (ChartIntervals)propertyValues["AllowedChartIntervals"], (bool)propertyValues["IsSemicircle"], (bool)propertyValues["ShowNegativeAngles"], (string)propertyValues["Suffix"], (string)propertyValues["Prefix"], (string)propertyValues["ReferenceLabel"], (int)propertyValues["MajorTickLength"], (int)propertyValues["MediumTickLength"], (int)propertyValues["MinorTickLength"], (bool)propertyValues["GridVisible"]);
            }
            catch (Exception ex) { throw new ArgumentException("The arguments were not valid: " + ex.Message + ex.StackTrace); }
        }
    }
}
