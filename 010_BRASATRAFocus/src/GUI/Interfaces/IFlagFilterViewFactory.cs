namespace BRASATRA.Focus.GUI.Interfaces
{

  /// <summary>
  /// Creates the check box which limits the listed system definitions to those having the
  /// dialog's flags.
  /// </summary>
  public interface IFlagFilterViewFactory
  {

    BRASATRA.Sync.UI.Interfaces.IFlagSelectionState Create();

  }

}
