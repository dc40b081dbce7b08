/*
 * A mutable collection of flags used as query conditions, with change notification.
 */
using System;
using System.Collections.Generic;

namespace App.Ui
{
    public interface IFlagFilter
    {
        event Action FlagsChanged;

        IEnumerable<Flag> Flags { get; }

        void RemoveFlag(Flag flag);

        void AddFlag(Flag flag);
    }
}
