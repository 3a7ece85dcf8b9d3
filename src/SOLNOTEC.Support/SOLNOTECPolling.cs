using System;
using System.Threading;

namespace SOLNOTEC.Support
{
	/// <summary>Calls onTimedout every few seconds on a timer, one call at a time; the wait grows after a failed poll and returns to its start after a good one.</summary>
	public class SOLNOTECPolling : IDisposable
	{
		Timer oTimer;
		int iSeconds;
		int iWait;
		bool bStopped;

		public Action<string> onConsole;
		public Action<string, Exception> onException;
		/// <summary>The poll itself.</summary>
		public Action onTimedout;

		/// <summary>Calls onTimedout every seconds, the first time after one wait.</summary>
		public void Start(int seconds) {
			if (onConsole != null) onConsole($"SOLNOTECPolling Start {seconds}");
			iSeconds = iWait = seconds;
			oTimer = new Timer(Tick, null, iWait * 1000, Timeout.Infinite);
		}

		/// <summary>The last poll failed: wait twice as long next time (at most eight times the interval).</summary>
		public void Failed() {
			iWait = Math.Min(iWait * 2, iSeconds * 8);
		}

		/// <summary>The last poll succeeded: wait the interval again.</summary>
		public void Succeeded() {
			iWait = iSeconds;
		}

		void Tick(object oState) {
			try {
				if (onTimedout != null) onTimedout();
			} catch (Exception e) {
				if (onException != null) onException("SOLNOTECPolling", e);
			}
			lock (this) {
				if (!bStopped) oTimer.Change(iWait * 1000, Timeout.Infinite);
			}
		}

		public void Dispose() {
			if (onConsole != null) onConsole("SOLNOTECPolling Dispose");
			lock (this) {
				bStopped = true;
				oTimer?.Dispose();
			}
		}
	}
}
