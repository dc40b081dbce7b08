using s4dtd;
using s4dtg;
using System.Collections.Generic;
using System.Linq;

namespace Licensing
{
	/// <summary>
	/// Represents a collection of <see cref="IGridNode"/> objects, drawn as cell lines for subsignals.
	/// </summary>
	internal sealed class EditCollection
		: VisualBase
	{
		private readonly IList<IChartElement> _children = new List<IChartElement>();

		/// <summary>
		/// Every node here is drawn in black. The source is read once, so later additions to it are
		/// not shown.
		/// </summary>
		public EditCollection(IEnumerable<IGridNode> source)
		{
			foreach (var edit in source.Select(edit => new EditNode(edit, new s4dti.SolidColorPaint(System.Drawing.Color.Black))))
			{
				_children.Add(edit);
			}
		}

		public override ICollection<IChartElement> Children => _children;
	}
}
