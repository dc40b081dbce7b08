/*
 * Pairs any object with a label that ToString returns, so displays show the label.
 */
namespace Persistence2
{
	public class Annotation
	{
		public Annotation(object value, string label)
		{
			Value = value;
			Label = label;
		}

		public string Label { get; private set; }

		public object Value { get; private set; }

		public override string ToString() => Label;
	}
}
