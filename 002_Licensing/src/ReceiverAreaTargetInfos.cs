/*
 * Keeps the list of receiver area target infos as a data object that can be stored. Readers get
 * copies taken under syncRoot. SetTargetInfos replaces the list, subscribes to each info's
 * changes, raises TargetInfos and calls Pause. Any later property change of a subscribed info
 * calls Pause again. Load and Save hand the list to the color services under the _targetInfos key.
 */
using S4.Core;
using BRASATRA.ObjectModel.Interfaces;
using System.Collections.Generic;
using Signals;
using BRASATRA.Focus.GUI.Interfaces;
namespace Licensing
{
internal class ReceiverAreaTargetInfos : Agents.DataObject, ITargetInfoList, Agents.IWorkItem, s4lo.IPersistable, s4lo.IColorDescribable, s4lo.IColorPersistable, s4lo.IColorWriter
{
private const string TargetInfosKey = "_targetInfos";
private const string ModelTypeName = "TELVETIX.Focus2.Model.Optimizer.ReceiverAreaTargetInfos";
private readonly object syncRoot = new object();
private readonly ObjectId id = new ObjectId();
/// <summary>
/// Replaced as a whole by SetTargetInfos; both getters return copies made under syncRoot.
/// </summary>
private List<ReceiverAreaTargetInfo> targetInfos = new List<ReceiverAreaTargetInfo>();
private static readonly s4lo.FormatVersion ModelTypeVersion = new s4lo.FormatVersion(1, 0);
public ReceiverAreaTargetInfos() : base((DataObjectType)3)
{
}

public IList<IReceiverAreaTargetInfo> TargetInfos
{
get
{
lock (syncRoot)
{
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

public string SerializationName
{
get
{
return ModelTypeName;
}
}

public s4lo.FormatVersion Descriptor
{
get
{
return ModelTypeVersion;
}
}

public void SetTargetInfos(List<ReceiverAreaTargetInfo> infos)
{
// The caller's list is stored as it is, not copied, so later edits the caller makes to that list
// show through.
lock (syncRoot)
targetInfos = infos;
foreach (ReceiverAreaTargetInfo info in targetInfos)
info.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnTargetInfoPropertyChanged);
RaisePropertyChanged("TargetInfos");
Pause();
}

public List<ReceiverAreaTargetInfo> GetTargetInfos()
{
lock (syncRoot)
{
return new List<ReceiverAreaTargetInfo>(targetInfos);
}
}

public void Load(s4lo.IDataStore data, s4lo.KeyPath key, s4lo.LoadState context)
{
// The list is read from the object's key path plus _targetInfos, the same key that Save writes.
s4lo.ColorServices.Read(targetInfos, data, key + TargetInfosKey, context);
}

public void Save(s4lo.IDataStore data, s4lo.KeyPath key, s4lo.SaveState writer)
{
s4lo.ColorServices.Write(targetInfos, data, key + TargetInfosKey, writer);
}

internal static void RegisterType()
{
s4lo.ColorServices.Register(ModelTypeName, ModelTypeVersion, new s4lo.ColorFactoryDelegate(CreateInstance));
}

private static s4lo.IPersistable CreateInstance()
{
return new ReceiverAreaTargetInfos();
}

/// <summary>
/// Any property change of any subscribed info calls Pause, whatever the property.
/// </summary>
private void OnTargetInfoPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
{
Pause();
}
}
}
