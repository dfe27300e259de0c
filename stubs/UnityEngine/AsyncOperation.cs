// Stand-in for UnityEngine.AsyncOperation (Unity engine core): an operation that completes in the frame loop
// (polled once a frame from PlayerLoopHost.OnUpdate). `completed` fires once, on the main thread; a handler
// added after completion runs at once. A coroutine that yields it resumes once it is done.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class AsyncOperation : YieldInstruction
	{
		static readonly List<AsyncOperation> s_Pending = new List<AsyncOperation>();

		static AsyncOperation()
		{
			PlayerLoopHost.OnUpdate += PollAll;
			PlayerLoopHost.OnReset += s_Pending.Clear;
		}

		Action<AsyncOperation> m_Completed;

		public bool isDone { get; private set; }

		public event Action<AsyncOperation> completed
		{
			add
			{
				if (isDone)
					value(this);
				else
					m_Completed += value;
			}
			remove { m_Completed -= value; }
		}

		protected internal override bool keepWaiting { get { return !isDone; } }

		// Starts polling: Poll is asked once a frame until it says the work is done.
		internal void Begin() { s_Pending.Add(this); }

		internal virtual bool Poll() { return true; }

		static void PollAll()
		{
			foreach (AsyncOperation op in s_Pending.ToArray())
			{
				bool done;
				try
				{
					done = op.Poll();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					done = true;
				}
				if (done)
				{
					s_Pending.Remove(op);
					op.Complete();
				}
			}
		}

		internal void Complete()
		{
			if (isDone)
				return;
			isDone = true;
			Action<AsyncOperation> handlers = m_Completed;
			m_Completed = null;
			if (handlers == null)
				return;
			foreach (Action<AsyncOperation> handler in handlers.GetInvocationList())
			{
				try
				{
					handler(this);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}
