using System;

namespace ObroVik.ToolbarControls
{
	public enum OBDELIXOfficeHostApp
	{
		ohaWord,
		ohaExcel,
		ohaOutlook,
		ohaPowerPoint
	}

	internal enum AsyncCommand
	{
		ControlHide,
		ControlShow
	}

	internal delegate void AsyncCommandHandler(AsyncCommand cmd, IntPtr param);

	/// <summary>Joins one command bar control (its owner) to the adapter manager of the host application.</summary>
	public class OBDELIXControlAdapter : IDisposable
	{
		private bool disposed;
		private object owner;

		public OBDELIXControlAdapter(OBDELIXOfficeHostApp hostApp, object addinModule, object owner)
		{
			this.disposed = false;
			this.owner = owner;
			// Every adapter calls Initialize with its host and add-in module; all adapters then
			// share the one static Manager.
			OBDELIXAdapterManager.Initialize(hostApp, addinModule);
		}

		~OBDELIXControlAdapter()
		{
			Dispose();
		}

		public void Dispose()
		{
			if (!disposed)
			{
				// The flag is set before the manager call, so a second Dispose, including the
				// finalizer's, skips unregistering.
				disposed = true;
				if (Manager != null)
					Manager.DisposeControlAdapter(this);
				owner = null;
			}
			GC.SuppressFinalize(this);
		}

		/// <summary>Places the owner's .NET control on its command bar; returns the placeholder button.</summary>
		public object CreateInstance()
		{
			return Manager.CreateInstance(owner, this);
		}

		internal object Owner
		{
			get{return owner;}
		}

		internal OBDELIXAdapterManager Manager
		{
			get{return OBDELIXAdapterManager.Manager;}
		}
	}
}
