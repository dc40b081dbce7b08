/*
 * Wraps a sound source item as a shape without geometry. The constructor copies the item's end
 * into a Vector2 and its start into a Transform, then attaches a channel host holding a fresh
 * ObjectExtent.
 */
using Geometry;
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace Licensing
{
	internal class PlaceholderShape : SoundSourceBase
	{
		public PlaceholderShape(ISoundSourceItem item)
		{
			End = new Vector2(item.End.kcst());
			Start = new Transform(item.Start.grdi.dvvk, item.Start.grdk.dvvk, item.Start.grdj.dvvk);
			patt = new PlaceholderHost();
		}

		public override List<GraphicsPath> BuildPaths(double time)
		{
			// Returns a new empty list on every call, whatever the time.
			return new List<GraphicsPath>();
		}

		/// <summary>
		/// Data stays null until a caller sets it.
		/// </summary>
		private class PlaceholderHost : s4sogll.Channel
		{
			private s4ob.ObjectExtent parameters;
			private byte[] data;
			public PlaceholderHost()
			{
				Parameters = new s4ob.ObjectExtent();
			}

			public s4ob.ObjectExtent Parameters
			{
				get
				{
					return parameters;
				}
				private set
				{
					parameters = value;
				}
			}

			public byte[] Data
			{
				get
				{
					return data;
				}
				set
				{
					data = value;
				}
			}

			public event Action Finished;
		}
	}
}
