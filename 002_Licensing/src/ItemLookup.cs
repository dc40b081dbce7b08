/*
 * Finds a canvas item by comparing each object's Store.ToString() with the name. No match gives
 * null, and several matches make SingleOrDefault throw.
 */
using System.Linq;
using System.ComponentModel.Composition;
namespace Licensing
{
[Export]
internal class ItemLookup : ILookup
{
private readonly IDocumentState documentState;
public ItemLookup(IDocumentState documentState)
{
this.documentState = documentState;
}

public ICanvasItem Find(string name)
{
return documentState.GetAllObjects().SingleOrDefault(item => item.Store.ToString() == name);
}
}
}
