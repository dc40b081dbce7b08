/*
 * Untyped stack-like contract: push, peek, remove, range add and remove, plus insert and replace
 * taking a supplied list.
 */
using System.Collections.Generic;

namespace App.Data
{
    public interface IListStack
    {
        void Insert(object item, IList<object> items);
        void Replace(object item, IList<object> items);
        object Peek();
        void Remove(object item);
        void Push(object item);
        void AddRange(IList<object> items);
        void RemoveRange(IList<object> items);
    }
}
