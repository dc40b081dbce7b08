using System;
using System.Collections.Generic;

using TELVETIX.SB.Base;

namespace Persistence2
{
	public class UndoHistory : IWorker
	{
		private const int MaxHistory = 15;

		private readonly List<CompressedBytes> m_pending;
		private readonly List<CompressedBytes> m_history;
		private bool m_restoring;
		private bool m_isRunning;
		private bool m_canMerge;
		private bool m_suspended;

		public UndoHistory()
		{
			m_history = new List<CompressedBytes>();
			m_pending = new List<CompressedBytes>();
		}

		public BytesProvider GetState { get; set; }

		public BytesHandler SetState { get; set; }

		public bool CanRedo => m_pending.Count > 0 && !m_suspended;

		public bool CanUndo => m_history.Count > 1 && !m_suspended;

		public CompressedBytes Current => m_history[m_history.Count - 1];

		public bool IsRecording => !m_suspended;

		public event EventHandler Changed;

		public bool IsRunning
		{
			get => m_isRunning;
			set
			{
				if (m_isRunning != value)
				{
					m_isRunning = value;
					m_canMerge = false;
				}
			}
		}

		public void Start()
		{
			if (m_restoring || m_suspended)
			{
				return;
			}

			Stop();
		}

		public void Stop()
		{
			if (GetState == null)
			{
				return;
			}

			CompressedBytes state = GetState();
			if (m_history.Count > 0 && m_history[m_history.Count - 1].ContentEquals(state))
			{
				return;
			}

			if (m_isRunning && m_canMerge && m_history.Count > 0)
			{
				m_history[m_history.Count - 1] = state;
			}
			else
			{
				m_history.Add(state);
			}

			m_canMerge = true;

			if (m_history.Count > MaxHistory)
			{
				m_history.RemoveAt(0);
			}

			m_pending.Clear();
			OnChanged();
		}

		public void Execute(Action action)
		{
			if (IsRecording)
			{
				Suspend();
				try { action(); }
				finally { Resume(); }
				return;
			}

			action();
		}

		public void Schedule(Action action)
		{
			if (!IsRecording)
			{
				action();
				return;
			}

			Suspend();
			action();
			Resume();
			Start();
		}

		public void WaitUntil(Func<bool> condition)
		{
			Suspend();
			if (condition())
			{
				Resume();
				Start();
				return;
			}

			Resume();
		}

		public void ClearHistory()
		{
			m_history.Clear();
			m_pending.Clear();
		}

		public void Redo()
		{
			if (m_suspended)
			{
				return;
			}

			if (CanRedo && GetState != null && SetState != null)
			{
				CompressedBytes state = m_pending[m_pending.Count - 1];
				m_pending.RemoveAt(m_pending.Count - 1);
				m_history.Add(state);
				Restore(state);
				OnChanged();
			}
		}

		public void Undo()
		{
			if (m_suspended)
			{
				return;
			}

			if (CanUndo && GetState != null && SetState != null)
			{
				CompressedBytes previous = m_history[m_history.Count - 2];
				CompressedBytes last = m_history[m_history.Count - 1];
				m_pending.Add(last);
				m_history.RemoveAt(m_history.Count - 1);
				Restore(previous);
				OnChanged();
			}
		}

		private void Suspend()
		{
			m_suspended = true;
		}

		private void Resume()
		{
			m_suspended = false;
		}

		private void OnChanged()
		{
			Changed?.Invoke(this, EventArgs.Empty);
		}

		private void Restore(CompressedBytes state)
		{
			m_restoring = true;
			SetState(state);
			m_restoring = false;
		}
	}
}
