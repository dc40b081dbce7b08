namespace BRASATRA.Focus.GUI.Interfaces
{

  /// <summary>
  /// Creates the view which allows the change of a placed source's system definition.
  /// </summary>
  public interface IChangeSystemViewFactory
  {

    IChangeSystemView Create();

  }

}
