/*
 * Holds an ordered list of flags, allows duplicates, and raises FlagsChanged after every add or
 * remove. The constructor that takes a sequence copies it, so later changes to the caller's
 * sequence do not show here.
 */
using S4.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using ArgumentGuard = Geometry.ArgumentGuard;

namespace App.Ui
{
  /// <summary>Flag filter that matches specific flags' values.</summary>
  internal class FlagFilter : IFlagFilter
  {
    private readonly List<Flag> flags;

    public FlagFilter()
    {
      flags = new List<Flag>();
    }

    public FlagFilter(IEnumerable<Flag> flags)
    {
      ArgumentGuard.ThrowIfNullNamed(flags, "flags");
      this.flags = flags.ToList();
    }

    public IEnumerable<Flag> Flags => flags;

    public event Action FlagsChanged;

    public void RemoveFlag(Flag flag)
    {
      // List.Remove compares Flag structs field by field and drops only the first match.
      // FlagsChanged is raised even when nothing was removed.
      flags.Remove(flag);
      EventRaiser.Raise(FlagsChanged);
    }

    public void AddFlag(Flag flag)
    {
      flags.Add(flag);
      EventRaiser.Raise(FlagsChanged);
    }
  }
}
