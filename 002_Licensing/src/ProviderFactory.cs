/*
 * Creates a new Provider for each document it reads and passes it the document and the injected
 * list provider.
 */
using System.ComponentModel.Composition;
namespace Licensing
{
[Export]
internal class ProviderFactory : IReader
{
private readonly IListProvider listProvider;
public ProviderFactory(IListProvider listProvider)
{
this.listProvider = listProvider;
}

public IProvider Read(IEditableDocument document)
{
return new Provider(document, listProvider);
}
}
}
