/*
 * Creates primary, secondary or fallback connections for a given capture target.
 */
namespace App.ScreenCapture;

public interface IConnectionFactory {

    IConnection OpenPrimary(CaptureTarget target);

    IConnection OpenSecondary(CaptureTarget target);

    IConnection OpenFallback(CaptureTarget target);
}
