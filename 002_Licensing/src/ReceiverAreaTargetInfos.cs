using S4.Core;
using BRASATRA.Sync;
using S4.GUI.Interfaces;
using S4.LoadSave;
using BRASATRA.ObjectModel.Interfaces;
using System.Collections.Generic;
using S4.SignalProc.Interfaces;
using BRASATRA.SoundSources.Interfaces;
using BRASATRA.Sync.Interfaces;
using BRASATRA.Focus.GUI.Interfaces;
namespace Licensing
{
/// <summary>
/// Holds the target infos for all areas and reports a change when the list is replaced or any item
/// changes.
/// </summary>
internal class ReceiverAreaTargetInfos : DataObjectBase, ITargetInfoList, IComponent, FileBundleSource, IDataKeyed, IDataVersioned, IDataNotifier
{
private const string TargetInfosKey = "_targetInfos";
private const string ModelTypeName = "TELVETIX.Focus2.Model.Optimizer.ReceiverAreaTargetInfos";
private readonly object syncRoot = new object();
private readonly ObjectId id = new ObjectId();
private List<ReceiverAreaTargetInfo> targetInfos = new List<ReceiverAreaTargetInfo>();
private static readonly DataTypeVersion ModelTypeVersion = new DataTypeVersion(1, 0);
public ReceiverAreaTargetInfos() : base((DataObjectType)3)
{
}

public IList<IReceiverAreaTargetInfo> TargetInfos
{
get
{
lock (syncRoot)
{
// Hands out a snapshot, so callers can enumerate it while another thread replaces the list.
return new List<IReceiverAreaTargetInfo>(targetInfos);
}
}
}

public ObjectId Id
{
get
{
return id;
}
}

public string TypeName
{
get
{
return ModelTypeName;
}
}

public DataTypeVersion TypeVersion
{
get
{
return ModelTypeVersion;
}
}

/// <summary>
/// The caller gives up the list, which is kept without copying. Handlers are added to the new items
/// but not removed from the old ones, so replaced items still report changes here.
/// </summary>
public void SetTargetInfos(List<ReceiverAreaTargetInfo> infos)
{
lock (syncRoot)
targetInfos = infos;
foreach (ReceiverAreaTargetInfo info in targetInfos)
info.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnTargetInfoPropertyChanged);
iehr("TargetInfos");
wrcw();
}

public List<ReceiverAreaTargetInfo> GetTargetInfos()
{
lock (syncRoot)
{
return new List<ReceiverAreaTargetInfo>(targetInfos);
}
}

public void Load(IDataReader data, IDataKey key, IDataReadContext context)
{
// Fills the current list in place and adds no change handlers to the loaded items.
ModelStore.ymli(targetInfos, data, key + TargetInfosKey, context);
}

public void Save(IDataReader data, IDataKey key, IDataWriter writer)
{
ModelStore.ymli(targetInfos, data, key + TargetInfosKey, writer);
}

internal static void RegisterType()
{
ModelStore.ymli(ModelTypeName, ModelTypeVersion, new ModelFactory(CreateInstance));
}

private static FileBundleSource CreateInstance()
{
return new ReceiverAreaTargetInfos();
}

private void OnTargetInfoPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
{
wrcw();
}
}
}
