using System;

namespace s3
{
    /// <summary>
    /// Text that an enum member stands for in files, such as the keys of a .gfb filter bank.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class LabelAttribute : Attribute
    {
        private readonly string label;

        public LabelAttribute(string label)
        {
            this.label = label;
        }

        public string Label
        {
            get { return label; }
        }

        /// <summary>
        /// The label of an enum member, or its name where it carries none.
        /// </summary>
        public static string GetLabel<T>(T value)
        {
            string name = value.ToString();
            var field = typeof(T).GetField(name);
            var attribute = field == null ? null : (LabelAttribute)GetCustomAttribute(field, typeof(LabelAttribute));
            return attribute == null ? name : attribute.Label;
        }
    }
}
