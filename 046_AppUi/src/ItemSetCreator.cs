/*
 * The primary selection holds one item (ArrayItemSet) and the secondary holds many (HashItemSet).
 * Both are created new on each call.
 */
namespace App.Ui
{
  public class ItemSetCreator : ISelectionPair
  {
    public ISelection GetPrimarySelection()
    {
      return new ArrayItemSet();
    }

    public ISelection GetSecondarySelection()
    {
      return new HashItemSet();
    }
  }
}
