/*
 * Creates a FlagFilter that starts from a copy of the given flags.
 */
namespace App.Ui
{
  public class FlagFilterFactory : IFlagFilterFactory
  {
    public IFlagFilter CreateFlagFilter(System.Collections.Generic.IEnumerable<Flag> flags)
    {
      return new FlagFilter(flags);
    }
  }
}
