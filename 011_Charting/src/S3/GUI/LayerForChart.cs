namespace S3.GUI
{
	/// <summary>
	/// A layer of the XY chart (Charting.ChartControl), as PolarLayer is one of the polar chart: the
	/// chart paints its visible layers in list order and each raises LayerPaint. Plot1 and Plot2
	/// layers paint in the data coordinates of the left or right axis, clipped to the plot area.
	/// </summary>
	[System.ComponentModel.DefaultEvent("LayerPaint")]
	public class LayerForChart : System.ComponentModel.Component
	{
		private bool visible = true;
		private LayerType layerType = LayerType.Independent;

		public event Charting.LabelMovedHandler LayerPaint;

		public LayerForChart()
		{
		}

		public LayerForChart(System.ComponentModel.IContainer container)
			: this()
		{
			// The container takes ownership and disposes this component with itself.
			container.Add(this);
		}

		[System.ComponentModel.DefaultValue(true)]
		public bool Visible
		{
			get { return this.visible; }
			set { this.visible = value; }
		}

		[System.ComponentModel.DefaultValue(LayerType.Independent)]
		public LayerType LayerType
		{
			get { return this.layerType; }
			set { this.layerType = value; }
		}

		public virtual void Paint(Charting.PaintContextArgs args)
		{
			if (this.visible && this.LayerPaint != null)
				this.LayerPaint(this, args);
		}
	}
}
