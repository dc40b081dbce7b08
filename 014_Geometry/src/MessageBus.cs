/*
 * Dispatches one-shot messages keyed by the simple name of the message type. Each subscription
 * handles at most one publish and is then removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Geometry
{
	public class MessageBus
	{
		private readonly Dictionary<string, Action<object>> handlers = new Dictionary<string, Action<object>>();

		private Action onEmpty;
		private Action<string> onUnhandled;

		public MessageBus()
		{
			this.OnEmpty = () => { };
			this.OnUnhandled = name => { };
		}

		public Action OnEmpty
		{
			private get => onEmpty;
			set => onEmpty = value;
		}

		public Action<string> OnUnhandled
		{
			private get => onUnhandled;
			set => onUnhandled = value;
		}

		/// <summary>
		/// Add throws if a handler is already waiting for that name. Types with equal names in
		/// different namespaces share one key.
		/// </summary>
		public void Subscribe<T>(Action<T> handler) => handlers.Add(typeof(T).Name, (object message) => handler((T) message));

		public void Publish<T>(T message)
		{
			var key = typeof(T).Name;

			if (!handlers.ContainsKey(key))
			{
				this.OnUnhandled(key);
				return;
			}

			var handler = handlers[key];
			// Removed before it runs, so the handler can subscribe again for its own type.
			handlers.Remove(key);
			handler(message);

			if (!handlers.Any()) this.OnEmpty();
		}
	}
}
