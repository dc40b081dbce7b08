using System;

namespace IxvalinFilters
{
  /// <summary>
  ///     Extensions for common c# delegates.
  /// </summary>
  public static class DelegateExtensions
  {
    /// <summary>
    ///   Adds support for action chaining.
    /// </summary>
    /// <typeparam name="T">
    ///   Action type.
    /// </typeparam>
    /// <param name="action">
    ///   Action.
    /// </param>
    /// <param name="action2">
    /// Action 2.
    /// </param>
    /// <returns>
    ///   Action.
    /// </returns>
    public static T Tap<T>(this T action, Action<T> action2)
    {
      action2(action);
      return action;
    }

    /// <summary>
    ///     Invokes the <see cref="Action{T}" /> safely. I.E. if the underlying Action is null.
    /// </summary>
    /// <typeparam name="T">
    ///     Action Type.
    /// </typeparam>
    /// <param name="action">
    ///     Action.
    /// </param>
    /// <param name="parameter">
    ///     Action parameter.
    /// </param>
    public static void InvokeIfNotNull<T>(this Action<T> action, T parameter)
    {
      action?.Invoke(parameter);
    }

    /// <summary>
    ///     Invokes the <see cref="Action{T1,T2}" /> safely. I.E. if the underlying Action is null.
    /// </summary>
    /// <typeparam name="THandler">
    ///     Action Type.
    /// </typeparam>
    /// <typeparam name="TId3">
    ///     Action Type.
    /// </typeparam>
    /// <param name="action">
    ///     Action.
    /// </param>
    /// <param name="parameter">
    ///     Action parameter.
    /// </param>
    /// <param name="parameter2">
    ///     Action parameter 2.
    /// </param>
    public static void InvokeIfNotNullWith<THandler, TId3>(this Action<THandler, TId3> action, THandler parameter, TId3 parameter2)
    {
      action?.Invoke(parameter, parameter2);
    }

    /// <summary>
    /// Invokes an <see cref="Action"/> safely. I.E. if the underlying Action is null.
    /// </summary>
    /// <param name="action">Action.</param>
    public static void InvokeIfNotNullNoArgs(this Action action)
    {
      action?.Invoke();
    }

    /// <summary>
    /// Invokes the <see cref="Action{T}"/> safely and passes an exception to the error handler.
    /// </summary>
    /// <typeparam name="TParam">Parameter type.</typeparam>
    /// <param name="action">Action.</param>
    /// <param name="param">Action parameter.</param>
    /// <param name="errorHandler">Handler for an exception.</param>
    public static void InvokeOrHandle<TParam>(this Action<TParam> action, TParam param, Action<Exception> errorHandler)
    {
      try
      {
        action.InvokeIfNotNull(param);
      }
      catch (Exception exc)
      {
        errorHandler(exc);
      }
    }

    /// <summary>
    /// Invokes the <see cref="Func{TParam, TRes}"/> and returns the default value if it throws.
    /// </summary>
    /// <typeparam name="TParam">Parameter type.</typeparam>
    /// <typeparam name="T1">Result type.</typeparam>
    /// <param name="func">Function.</param>
    /// <param name="param">Function parameter.</param>
    /// <param name="errorHandler">Handler for an exception.</param>
    /// <returns>The result of the function, or the default value on an exception.</returns>
    public static T1 InvokeOrDefault<TParam, T1>(this Func<TParam, T1> func, TParam param,
      Action<Exception> errorHandler)
    {
      // When func throws, errorHandler runs and the result is default(T1), for example null or 0.
      // A null func also ends up here, as a NullReferenceException.
      try
      {
        return func(param);
      }
      catch (Exception ex)
      {
        errorHandler(ex);
      }
      return default(T1);
    }

    /// <summary>
    /// Invokes the <see cref="EventHandler{TEventArgs}"/> safely.
    /// </summary>
    /// <typeparam name="TEventArgs">The type of the <see cref="EventArgs"/>.</typeparam>
    /// <param name="handler">Handler to the Event</param>
    /// <param name="sender">Senger.</param>
    /// <param name="e">Eventargs to raise event with.</param>
    public static void RaiseEvent<TEventArgs>(this EventHandler<TEventArgs> handler, object sender, TEventArgs e) where TEventArgs : EventArgs
    {
      handler?.Invoke(sender, e);
    }
  }
}
