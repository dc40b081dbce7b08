/*
 * Holds an exported integer count and raises CountChanged after every assignment, even when the
 * new value equals the old one.
 */
using TELVETIX;
using TELVETIX.SB.Base;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
namespace Licensing {
[Export]
internal class ChangeNotifier: ICounter {
private int count;
public int Count { get { return count; } set { count = value
; if ((countChanged != null)) {
this.countChanged();
} } }
private event Action countChanged;
/// <summary>
/// Handlers are added and removed with a compare-and-swap loop that retries whenever another thread
/// replaced the delegate in the meantime.
/// </summary>
public event Action CountChanged { add { Action o_, oldValue, newValue; o_ = countChanged; do { oldValue = o_; newValue = (Action)Delegate.Combine(oldValue, value); o_ = System.Threading.Interlocked.CompareExchange(ref countChanged, newValue, oldValue); } while(o_ != oldValue); } remove { Action o_, oldValue, newValue; o_ = countChanged; do { oldValue = o_; newValue = (Action)Delegate.Remove(oldValue, value); o_ = System.Threading.Interlocked.CompareExchange(ref countChanged, newValue, oldValue); } while(o_ != oldValue); } }
}
}
