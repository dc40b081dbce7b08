/*
 * Report picture contract: a serializable image paired with a description string.
 */
using System.Drawing;


namespace BRASATRA.SoundSources.DllInterfaceTypes
{
  public interface IReportGraphics
  {
    SerializableImage Image { get; }
    string Description { get; }
  }
}
