/*
 * Delegate shapes for callbacks: a parameterless one, one for a batch of changed items, and one
 * for items paired with property-change arguments.
 */
using System;
using System.Collections.Generic;

namespace Agents
{
    public delegate void Callback();
    public delegate void PropertyChangedTupleHandler<T>(IEnumerable<Tuple<T, System.ComponentModel.PropertyChangedEventArgs>> changes);



    public delegate void CollectionChangedHandler<T>(IEnumerable<T> items);

}
