/*
 * Holds an on/off flag and invokes the EnabledChanged subscribers through EventRaiser only when a
 * set really changes the value.
 */
using System;
namespace Licensing
{
using System.ComponentModel.Composition;
[Export]
internal class ChangeNotifier2 : IEnableable
{
private bool isEnabled;
private Action enabledChanged;
public bool IsEnabled
{
get
{
return isEnabled;
}
set
{
if (isEnabled != value)
{
isEnabled = value;
S4.Core.EventRaiser.Raise(enabledChanged);
}
}
}

public event Action EnabledChanged
{
add
{
enabledChanged += value;
}
remove
{
enabledChanged -= value;
}
}
}
}
