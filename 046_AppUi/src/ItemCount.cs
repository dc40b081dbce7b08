/*
 * Stores the filtered item count and raises CountChanged only when a new value differs from the
 * stored one.
 */
using S4.Core;
using System;

namespace App.Ui
{
  public class ItemCount : IFilteredCount
  {
    private int count;

    public int Count
    {
      get => count;
      set
      {
        if (value != count)
        {
          count = value;
          EventRaiser.Raise(CountChanged);
        }
      }
    }

    public event Action CountChanged;
  }
}
