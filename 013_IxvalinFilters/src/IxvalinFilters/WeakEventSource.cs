using System;
using System.Collections.Generic;
using System.Threading;

namespace IxvalinFilters
{
  /// <summary>
  ///   An event source which holds its subscribers' handler tables only weakly.
  /// </summary>
  public class WeakEventSource<T1, T2, T3, T4, T5, T6, T7>
  {
    /// <summary>
    /// Subscribers are kept in attach order. An entry whose handler table has been collected is
    /// pruned whenever the list is walked.
    /// </summary>
    private LinkedList<Subscriber> _subscribers = new LinkedList<Subscriber>();
    private SpinLock _spinLock = new SpinLock();

    /// <summary>
    /// The caller must hold _spinLock. This walk also drops dead entries so that the list does not
    /// grow with collected tables.
    /// </summary>
    private Subscriber GetOrAddSubscriber( HandlerTable table )
    {
      LinkedListNode<Subscriber> node = _subscribers.First;
      while ( node != null )
      {
        HandlerTable target = node.Value.Target;
        if ( target == null )
        {
          LinkedListNode<Subscriber> next = node.Next;
          _subscribers.Remove( node );
          node = next;
          continue;
        }

        if ( ReferenceEquals( target, table ) )
          return node.Value;

        node = node.Next;
      }

      var subscriber = new Subscriber( table );
      _subscribers.AddLast( subscriber );
      return subscriber;
    }

    /// <summary>
    ///   Attaches a handler that is kept in the given handler table.
    /// </summary>
    /// <param name="handler">
    ///   The handler to attach.
    /// </param>
    /// <param name="table">
    ///   The handler table of the subscriber.
    /// </param>
    public void Attach( Action<T1, T2, T3, T4, T5, T6, T7> handler, HandlerTable table )
    {
      var lockTaken = false;
      try
      {
        _spinLock.Enter( ref lockTaken );
        Subscriber subscriber = GetOrAddSubscriber( table );
        var id = new Uuid();
        // The table takes its own lock while this source's lock is held, so the lock order here is
        // source lock first, then table lock.
        table.Register( handler, id.ULongValue );
        subscriber.Keys.AddLast( id.ULongValue );
      }
      finally
      {
        if ( lockTaken )
          _spinLock.Exit( false );
      }
    }

    /// <summary>
    ///   Detaches a handler that was attached with the given handler table.
    /// </summary>
    /// <param name="handler">
    ///   The handler to detach.
    /// </param>
    /// <param name="table">
    ///   The handler table of the subscriber.
    /// </param>
    public void Detach( Action<T1, T2, T3, T4, T5, T6, T7> handler, HandlerTable table )
    {
      var lockTaken = false;
      try
      {
        _spinLock.Enter( ref lockTaken );
        LinkedListNode<Subscriber> node = _subscribers.First;
        while ( node != null )
        {
          HandlerTable target = node.Value.Target;
          if ( target == null )
          {
            LinkedListNode<Subscriber> next = node.Next;
            _subscribers.Remove( node );
            node = next;
            continue;
          }

          if ( ReferenceEquals( target, table ) )
          {
            ulong key = table.Unregister( handler, node.Value.Keys );
            // Removing the same key from the local list keeps it in step with the table. Otherwise
            // Raise would resolve a key that no longer exists and throw.
            node.Value.Keys.Remove( key );
            if ( node.Value.Keys.Count == 0 )
              _subscribers.Remove( node );
            return;
          }

          node = node.Next;
        }
        throw new Exception( "Tried to detach unsubscribed event: " + handler.ToString() );
      }
      finally
      {
        if ( lockTaken )
          _spinLock.Exit( false );
      }
    }

    /// <summary>
    ///   Invokes all handlers of the subscribers that are still alive.
    /// </summary>
    public void Raise( T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6, T7 arg7 )
    {
      var lockTaken = false;
      try
      {
        _spinLock.Enter( ref lockTaken );
        LinkedListNode<Subscriber> node = _subscribers.First;
        while ( node != null )
        {
          // The target is read once into a strong local so that it cannot be collected while its
          // handlers run.
          HandlerTable target = node.Value.Target;
          if ( target == null )
          {
            LinkedListNode<Subscriber> next = node.Next;
            _subscribers.Remove( node );
            node = next;
            continue;
          }

          foreach ( ulong key in node.Value.Keys )
            ( (Action<T1, T2, T3, T4, T5, T6, T7>)target.Resolve( key ) ).Invoke( arg1, arg2, arg3, arg4, arg5, arg6, arg7 );

          node = node.Next;
        }
      }
      finally
      {
        if ( lockTaken )
          _spinLock.Exit( false );
      }
    }

    private class Subscriber
    {
      /// <summary>
      /// This is a weak reference, so a subscriber entry alone never keeps its handler table alive.
      /// </summary>
      private WeakReference _target;
      private LinkedList<ulong> _keys;

      public Subscriber( HandlerTable table )
      {
        _target = new WeakReference( table );
        Keys = new LinkedList<ulong>();
      }

      public HandlerTable Target => (HandlerTable)_target.Target;

      public LinkedList<ulong> Keys
      {
        get { return _keys; }
        private set { _keys = value; }
      }
    }
  }
}
