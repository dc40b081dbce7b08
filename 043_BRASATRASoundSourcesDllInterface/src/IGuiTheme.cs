/*
 * Theme contract: the host lists theme names, then SetTheme applies one using colors keyed by the
 * SystemColors enum of this namespace, which wins over System.Drawing's type here.
 */
using System.Collections.Generic;
using System.Drawing;

namespace BRASATRA.SoundSources.DllInterfaceTypes
{
  public interface IGuiTheme
  {
    IList<string> AvailableThemes { get; }
    void SetTheme(string name, Dictionary<SystemColors, Color> colorMap);
  }
}
