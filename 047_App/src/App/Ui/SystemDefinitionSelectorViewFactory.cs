using BRASATRA.Focus.GUI.Interfaces;

namespace App.Ui
{
  /// <summary>
  /// The select and the change dialog show the same view class; each gets a new one.
  /// </summary>
  public class SystemDefinitionSelectorViewFactory : ISelectSystemDefinitionViewFactory, IChangeSystemViewFactory
  {
    ISelectSystemDefinitionView ISelectSystemDefinitionViewFactory.Create()
    {
      return new SystemDefinitionSelectorView();
    }

    IChangeSystemView IChangeSystemViewFactory.Create()
    {
      return new SystemDefinitionSelectorView();
    }
  }
}
