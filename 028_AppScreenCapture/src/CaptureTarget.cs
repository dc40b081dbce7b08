namespace App.ScreenCapture;

/// <summary>
/// What a connection from IConnectionFactory captures; the factory's callers hand it on as it is.
/// </summary>
public class CaptureTarget {
}
