/*
 * Creates a property search for one named property; an empty name throws ArgumentException.
 */
namespace App.Ui
{
  public class PropertyFilterFactory : IItemPropertySearchFactory
  {
    public IItemPropertySearch CreateItemPropertySearch(string propertyName)
    {
      return new PropertySearchFilter(propertyName);
    }
  }
}
