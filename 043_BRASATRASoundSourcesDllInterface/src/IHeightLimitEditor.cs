/*
 * Contract raising a parameterless event that asks for the internal height limit editor.
 */
namespace BRASATRA.SoundSources.DllInterfaceTypes
{
  public interface IHeightLimitEditor
  {
    event SpawnInternalHeightLimitEditorEvent SpawnInternalHeightLimitEditor;
  }
}
