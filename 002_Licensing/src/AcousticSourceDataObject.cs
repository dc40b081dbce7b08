/*
 * Wraps one source group as a data object. When the group raises Changed, it invokes
 * PositionChanged, which by default calls Pause on this object.
 */
using S4.Core.Data.Objects;
using BRASATRA.ObjectModel.Interfaces;
using System;

namespace Licensing
{
  /// <summary>
  /// Data object wrapper for an <see cref="ISourceGroup"/>.
  /// </summary>
  public class AcousticSourceDataObject : Agents.DataObject, IExportableNode, Agents.IWorkItem
  {
    public Action PositionChanged { get; set; }

    public ISourceGroup Result { get; private set; }

    public AcousticSourceDataObject(ISourceGroup acousticSource) : base(DataObjectType.StandardObject)
    {
      if (acousticSource == null) throw new ArgumentNullException("acousticSource");

      Result = acousticSource;

      // This action can be replaced. Setting it to null makes the next Changed event throw.
      PositionChanged = () => Pause();

      acousticSource.Changed += g_PositionChanged;
    }


    private void g_PositionChanged()
    {
      PositionChanged();
    }
  }
}
