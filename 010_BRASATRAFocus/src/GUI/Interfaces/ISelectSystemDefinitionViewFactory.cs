namespace BRASATRA.Focus.GUI.Interfaces
{

  /// <summary>
  /// Creates the view which allows the choice of system definition.
  /// </summary>
  public interface ISelectSystemDefinitionViewFactory
  {

    ISelectSystemDefinitionView Create();

  }

}
