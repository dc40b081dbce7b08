using System;

namespace BRASATRA.Focus.GUI.Interfaces
{

  /// <summary>
  ///  A view which allows the choice of system definition.
  ///  E.g. it is used when a change of system definition is desired.     
  /// </summary>
  

  /// <summary>
  /// This probably very similar to "ISelectSystemDefinitionView",
  /// we need it nevertheless just to define a distinct command 
  /// handler for multiple uses of the same definition selector view class
  /// in GUI "project/tab" tabset view.     
  /// </summary>    
  public interface IChangeSystemView
  {

    /// <summary>
    /// Returns the UI visual object.
    /// </summary>
    object View { get; }

    /// <summary>
    /// Event fired when the cancel button is clicked.
    /// </summary>
    event System.Action CancelSelection;

    /// <summary>
    /// Event fired when the use button is clicked.
    /// </summary>
    event System.Action UseSelectedItems;

    /// <summary>
    /// Enables or disables the Use button.
    /// </summary>
    void EnableUseSelectedItems(bool enabled);

    /// <summary>
    /// Shows the view for choosing the system definition "search term",
    /// if the system has substructure. Sets newly selected "system definition".
    /// </summary>
    void ShowSearchTermFilterView(object searchTermFilterView);

    /// <summary>
    /// Shows the pre-filter view.
    /// </summary>
    void ShowPrefilterView(object prefilterView);

    /// <summary>
    /// Shows the view that presents the query result, i.e. system titles.
    /// </summary>
    void ShowQueryResultView(object queryResultView);

    /// <summary>
    /// Shows the filter view that filters the query result, 
    /// i.e. the system definitions titles.
    /// </summary>
    void ShowFlagFilterView(object flagFilterView);

  }

}
