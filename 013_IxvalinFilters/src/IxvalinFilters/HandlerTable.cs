/*
 * Keeps callback objects keyed by ulong references, and every access is taken under one SpinLock.
 * WeakEventSource registers its handlers here and resolves them by key when it raises. Register
 * overwrites any object already stored under a reference.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Threading;

namespace IxvalinFilters
{
  /// <summary>
  ///   Manages multiple functions which take arguments that can only be resolved in a typed context.
  /// </summary>
  public class HandlerTable
  {
    private Dictionary<ulong, object> _mObjectpoints = new Dictionary<ulong, object>();
    private SpinLock _spinLock = new SpinLock();

    internal void Register( object callback, ulong reference )
    {
      var lockTaken = false;
      try
      {
        _spinLock.Enter( ref lockTaken );
        _mObjectpoints[ reference ] = callback;
      }
      finally
      {
        if ( lockTaken )
          _spinLock.Exit( false );
      }
    }

    internal ulong Unregister( object callback, IEnumerable<ulong> references )
    {
      var lockTaken = false;
      try
      {
        _spinLock.Enter( ref lockTaken );
        foreach ( ulong reference in references )
        {
          // References are checked in the given order, and the first whose stored object equals
          // callback is removed. A reference absent from the table makes the indexer throw
          // KeyNotFoundException.
          if ( _mObjectpoints[ reference ].Equals( callback ) )
          {
            _mObjectpoints.Remove( reference );
            return reference;
          }
        }
        throw new Exception( "Tried to detach not subscribed event: " + callback.ToString() );
      }
      finally
      {
        if ( lockTaken )
          _spinLock.Exit( false );
      }
    }

    internal object Resolve( ulong reference )
    {
      var lockTaken = false;
      try
      {
        _spinLock.Enter( ref lockTaken );
        // An unknown reference throws KeyNotFoundException; the finally block releases the lock if
        // it was taken.
        return _mObjectpoints[ reference ];
      }
      finally
      {
        if ( lockTaken )
          _spinLock.Exit( false );
      }
    }
  }
}
