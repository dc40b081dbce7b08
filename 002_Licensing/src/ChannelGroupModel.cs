/*
 * Groups a list of sound projects with a metrics object as a data object. It calls Pause once at
 * construction and again whenever any of the given projects reports a change other than a
 * filter-set change.
 */
using System;
using System.Collections.Generic;
using S4.Core;
using BRASATRA.ObjectModel.Interfaces;
using BRASATRA.Sync;
using S3;
using BRASATRA.Focus.GUI.Interfaces;
using S4.SignalNetwork.Objects.Interfaces;
namespace Licensing
{
internal class ChannelGroupModel : Agents.DataObject, IRouteSet, IChannelGroupModel, Agents.IWorkItem
{
private readonly IList<ISoundProject> sessions;
private readonly IMetrics scope;

public IList<ISoundProject> Sessions
{
get
{
return sessions;
}
}

public IMetrics Scope
{
get
{
return scope;
}
}

public ChannelGroupModel(IList<ISoundProject> sessions, IMetrics scope) : base((DataObjectType)3)
{
this.sessions = sessions;
// Handlers are attached only to the projects in the list at construction, so projects added to the
// list later are not watched.
foreach (ISoundProject project in sessions)
project.Changed += new Action<SoundSourceNetwork.ChangeKind>(OnProjectChanged);
this.scope = scope;
Pause();
}

private void OnProjectChanged(SoundSourceNetwork.ChangeKind kind)
{
if (kind == SoundSourceNetwork.ChangeKind.FilterSetsChanged)
return;
Pause();
}
}
}
