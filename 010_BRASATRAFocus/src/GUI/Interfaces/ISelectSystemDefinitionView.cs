namespace BRASATRA.Focus.GUI.Interfaces
{

  /// <summary>
  /// A view which allows the choice of system definition.
  /// E.g. it is used when a devel "project" is created.     
  /// </summary> 
  public interface ISelectSystemDefinitionView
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
