// Stand-in for UnityEngine.Coroutine, YieldInstruction, WaitForSeconds and WaitForEndOfFrame (Unity engine
// core), and the coroutine scheduler of the frame loop. A coroutine runs at once up to its first yield; then
// `yield return null` resumes it on the next frame, WaitForSeconds once that much scaled time has passed,
// WaitForEndOfFrame at the end of the frame, a Coroutine or a nested IEnumerator when that one finishes, and any
// other YieldInstruction on the first later frame on which its keepWaiting is false.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
		// Stand-in hook for the instructions that wait on work (AsyncOperation and its kinds override it):
		// polled once a frame while a coroutine waits on this instruction.
		protected internal virtual bool keepWaiting { get { return false; } }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { NextFrame, Seconds, EndOfFrame, Coroutine, Instruction }

		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		// Ended, for whatever reason; ran to its end.
		internal bool m_Done;
		internal bool m_Completed;
		internal Wait m_Wait;
		internal int m_YieldFrame;
		internal int m_EndOfFrameTicket;
		internal float m_ResumeTime;
		internal YieldInstruction m_Instruction;
		internal Coroutine m_WaitingOn;
		// The routine it started from a nested IEnumerator, which stops with it.
		internal Coroutine m_Nested;
		internal List<Coroutine> m_Waiters;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Routine = routine;
		}
	}

	internal static class CoroutineRunner
	{
		static readonly List<Coroutine> s_Running = new List<Coroutine>();
		static int s_EndOfFrameCount;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine(owner, routine);
			s_Running.Add(c);
			Step(c);
			return c;
		}

		// Runs the routine to its next yield (on at once while what it yields has already finished).
		static void Step(Coroutine c)
		{
			while (!c.m_Done)
			{
				bool more;
				try
				{
					more = c.m_Routine.MoveNext();
				}
				catch (Exception e)
				{
					Stop(c);
					Debug.LogException(e, c.m_Owner);
					return;
				}
				if (c.m_Done)
					return;
				if (!more)
				{
					Finish(c);
					return;
				}
				if (!WaitOn(c, c.m_Routine.Current))
					return;
			}
		}

		// Sets what the coroutine waits for; true when it can go on at once.
		static bool WaitOn(Coroutine c, object current)
		{
			c.m_YieldFrame = Time.frameCount;
			c.m_Instruction = null;
			c.m_WaitingOn = null;
			if (current is WaitForSeconds)
			{
				c.m_Wait = Coroutine.Wait.Seconds;
				c.m_ResumeTime = Time.time + ((WaitForSeconds)current).m_Seconds;
			}
			else if (current is WaitForEndOfFrame)
			{
				c.m_Wait = Coroutine.Wait.EndOfFrame;
				c.m_EndOfFrameTicket = s_EndOfFrameCount;
			}
			else if (current is Coroutine)
				return WaitFor(c, (Coroutine)current);
			else if (current is IEnumerator)
			{
				Coroutine nested = new Coroutine(c.m_Owner, (IEnumerator)current);
				c.m_Nested = nested;
				s_Running.Add(nested);
				Step(nested);
				return !c.m_Done && WaitFor(c, nested);
			}
			else if (current is YieldInstruction)
			{
				c.m_Wait = Coroutine.Wait.Instruction;
				c.m_Instruction = (YieldInstruction)current;
			}
			else
				c.m_Wait = Coroutine.Wait.NextFrame;
			return false;
		}

		// Waits for another coroutine; one that failed or was stopped never resumes its waiters.
		static bool WaitFor(Coroutine c, Coroutine other)
		{
			if (other.m_Completed)
				return true;
			c.m_Wait = Coroutine.Wait.Coroutine;
			c.m_WaitingOn = other;
			if (other.m_Waiters == null)
				other.m_Waiters = new List<Coroutine>();
			other.m_Waiters.Add(c);
			return false;
		}

		static void Finish(Coroutine c)
		{
			c.m_Completed = true;
			Stop(c);
			if (c.m_Waiters == null)
				return;
			foreach (Coroutine waiter in c.m_Waiters.ToArray())
			{
				if (!waiter.m_Done && waiter.m_WaitingOn == c)
					Step(waiter);
			}
		}

		internal static void Stop(Coroutine c)
		{
			if (c == null || c.m_Done)
				return;
			c.m_Done = true;
			s_Running.Remove(c);
			Stop(c.m_Nested);
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in s_Running.ToArray())
			{
				if (ReferenceEquals(c.m_Owner, owner) && c.m_Routine == routine)
					Stop(c);
			}
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_Running.ToArray())
			{
				if (ReferenceEquals(c.m_Owner, owner))
					Stop(c);
			}
		}

		// After Update: the coroutines whose wait for null, seconds or an instruction is over.
		internal static void ResumeFrame()
		{
			foreach (Coroutine c in s_Running.ToArray())
			{
				if (c.m_Done || c.m_YieldFrame >= Time.frameCount)
					continue;
				bool resume;
				switch (c.m_Wait)
				{
					case Coroutine.Wait.NextFrame:
						resume = true;
						break;
					case Coroutine.Wait.Seconds:
						resume = Time.time >= c.m_ResumeTime;
						break;
					case Coroutine.Wait.Instruction:
						try
						{
							resume = !c.m_Instruction.keepWaiting;
						}
						catch (Exception e)
						{
							Stop(c);
							Debug.LogException(e, c.m_Owner);
							continue;
						}
						break;
					default:
						resume = false;
						break;
				}
				if (resume)
					Step(c);
			}
		}

		// At the end of the frame: the coroutines waiting for it.
		internal static void ResumeEndOfFrame()
		{
			int ticket = s_EndOfFrameCount++;
			foreach (Coroutine c in s_Running.ToArray())
			{
				if (!c.m_Done && c.m_Wait == Coroutine.Wait.EndOfFrame && c.m_EndOfFrameTicket <= ticket)
					Step(c);
			}
		}

		internal static void Clear()
		{
			foreach (Coroutine c in s_Running)
				c.m_Done = true;
			s_Running.Clear();
		}
	}
}
