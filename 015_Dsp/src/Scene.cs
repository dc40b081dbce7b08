/*
 * Keeps an array of painter layers and two bounds. Render first has the context configure its
 * mappings from source and target through DrawLine. It then asks each non-null layer to paint in
 * array order, passing the scene as host.
 */
namespace s3
{
public class Scene:ILayerHost
{
	public Scene()
	{
		
	}
	private IPainter[] layers;
	private Bounds source;
	private Bounds target;
	public void SetBounds(Bounds sourceBounds, Bounds targetBounds)
	{
		source=sourceBounds;
		target=targetBounds;
	}
	public void Attach(IGraphicsContext context)
	{}
	public void SetLayers(IPainter[] painters)
	{
		layers=painters;
	}
	private void PaintLayers(IGraphicsContext context)
	{
		if(layers!=null)
		{
			for(int index=0; index<layers.Length; index++)
			{
				if(layers[index]!=null)
				{
					layers[index].Paint(context,this);
				}
			}
		}
	}
	public void Clear(IGraphicsContext context)
	{}
	// Draw graph
	public void Render(IGraphicsContext context)
	{
		context.DrawLine(source,target);
		PaintLayers(context);
	}
}
}
