/*
 * Bundles mouse event arguments with an index and an item, storing each exactly as passed.
 */
using System;
using System.Windows.Forms;
namespace Charting
{
	public class MouseHitInfo
	{
		public MouseEventArgs MouseArgs;
		public int Index;
		public object Item;
		public MouseHitInfo(MouseEventArgs mouseArgs, int index, object item)
		{
			this.MouseArgs = mouseArgs;
			this.Index = index;
			this.Item = item;
		}
	}
}
