// Part of the SourceGrid 4 stand-in (see ../SourceGrid/Grid.cs): DevAge.ComponentModel.Converter.NumberTypeConverter, which shows a number in a format and reads it back.
using System;
using System.ComponentModel;
using System.Globalization;

namespace DevAge.ComponentModel.Converter
{
    public class NumberTypeConverter : TypeConverter
    {
        private readonly Type numberType;
        private readonly string format;

        public NumberTypeConverter(Type numberType, string format)
        {
            this.numberType = numberType;
            this.format = format;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
            {
                return base.ConvertFrom(context, culture, value);
            }
            return Convert.ChangeType(decimal.Parse(text.Trim(), NumberStyles.Number, culture ?? CultureInfo.CurrentCulture), numberType, culture);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            IFormattable number = value as IFormattable;
            if (destinationType == typeof(string) && number != null)
            {
                return number.ToString(format, culture ?? CultureInfo.CurrentCulture);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
