namespace BRASATRA.Plugin.SecondaryProperties
{
    /// <summary>
    /// A plug-in's page in the host's secondary properties; the host asks for the view of a
    /// framework that SupportedFrameworks names.
    /// </summary>
    public interface ISecondaryPropertiesController
    {
        UiFramework SupportedFrameworks { get; }
        string Title { get; }
        object GetFormsView();
        object GetWpfView();
    }
}
