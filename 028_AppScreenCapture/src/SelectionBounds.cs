namespace App.ScreenCapture;

/// <summary>
/// The bounds that IDescriptorRegistry files under a key and hands back in a DescriptorList.
/// </summary>
public class SelectionBounds {
}
