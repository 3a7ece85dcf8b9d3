using System;

namespace SOLNOTEC.BaseClass
{
	/// <summary>Base of a SOLNOTEC driver: the callbacks it reports through, its link state and its poll interval.</summary>
	public abstract class SOLNOTECBaseActions : IDisposable
	{
		/// <summary>Diagnostic trace.</summary>
		public Action<string> onConsole;
		/// <summary>An exception caught in the named context.</summary>
		public Action<string, Exception> onException;
		/// <summary>An error worth showing to the user.</summary>
		public Action<string> onError;
		/// <summary>A link starts.</summary>
		public Action onBegin;
		/// <summary>A link has completed.</summary>
		public Action onEnd;
		/// <summary>The account details were refused.</summary>
		public Action onInvalidLogin;
		/// <summary>A device was found.</summary>
		public Action<object> onAdd;
		/// <summary>A known device changed.</summary>
		public Action<object> onUpdate;

		/// <summary>True once the driver is linked to its account.</summary>
		public bool isLinked { get; protected set; }
		/// <summary>True while the last request reached the service.</summary>
		public bool isOnline { get; protected set; }

		/// <summary>Poll interval in seconds (0 disables polling).</summary>
		public virtual int pollingSeconds { get; set; }

		/// <summary>Stops background work and shuts the driver down.</summary>
		public virtual void Dispose() {
			isLinked = false;
		}
	}
}
