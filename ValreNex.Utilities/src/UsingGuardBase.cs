namespace ValreNex.Utilities
{

	#region Using Directives
	using System;
	using System.Globalization;
	#endregion
	
	//#########################################################################
	// Class: UsingGuardBase
	// Provides an abstract wrapper around the Dispose Pattern to be used
	// with the using() C# keyword. Derived classes can control behavior for
	// the Commit and Rollback events as well as clean-up of resources.
	//#########################################################################
	public abstract class UsingGuardBase : IDisposable
	{
		/// <summary>
		/// Dismissed means committed. Both flags only ever go from false to true.
		/// </summary>
		private bool m_Dismissed = false;
		private bool m_Disposed = false;
		protected abstract void DoCommit();
		protected abstract void DoRollback();
		protected abstract void CleanupManagedResources();
		protected abstract void CleanupUnmanagedResources();

		//======================================================================
		// C/D-TORS
		//======================================================================
		protected UsingGuardBase()
		{
		}

		/// <summary>
		/// The finalizer passes true, so only unmanaged cleanup runs. Rollback and managed cleanup
		/// are skipped.
		/// </summary>
		~UsingGuardBase()
		{
			// Tells Dispose that Finalize is running.
			// This passes a parameter of true to Dispose()
			bool finalizing = true;
			Dispose( finalizing );
		}

		//======================================================================
		// Protected Properties
		//======================================================================
		protected bool Dismissed
		{
			get
			{
				return m_Dismissed;
			}
		}

		protected bool Disposed
		{
			get
			{
				return m_Disposed;
			}
		}

		//======================================================================
		// Public Methods
		//======================================================================
		public void Dismiss()
		{
			if(Disposed)
			{
				throw new ObjectDisposedException(this.GetType().Name);
			}
			else if(!Dismissed)
			{
				// The flag is set before DoCommit, so a throwing DoCommit still leaves the guard
				// dismissed and Dispose will not roll it back.
				m_Dismissed = true;
				DoCommit();
			}
		}

		/// <summary>
		/// Meant for a using block: call Dismiss at the end of the success path, and leaving any
		/// other way rolls back here.
		/// </summary>
		public void Dispose()
		{
			// Tells Dispose that Finalize is not running.
			// This passes a parameter of false to Dispose()
			bool finalizing = false;
			// If cleanup throws, SuppressFinalize is not reached. The later finalizer then finds
			// Disposed set and does nothing.
			Dispose( finalizing );

			// No finalization is necessary since resources were already cleaned up.
			// This removes the object from the "finalizable" list of objects.
			// Use only when it is IMPORTANT for memory conservation to remove the
			// object from the list; there is a performance cost associated with
			// finalization that cannot occur after removing the object from the list.
			GC.SuppressFinalize(this);
		}

		//======================================================================
		// Protected Methods
		//======================================================================
		protected void Dispose( bool finalizing )
		{
			// Setting the flag first makes later Dispose calls do nothing.
			if(!Disposed)
			{
				// Mark the instance as having been disposed of
				m_Disposed = true;

				// If not finalizing ...
				if( !finalizing )
				{
					// Rollback happens only on an explicit Dispose, never from the finalizer.
					if(!Dismissed)
					{
						DoRollback();
					}

					// Cleanup any managed resources.
					CleanupManagedResources();
				}

				// Cleanup any unmanaged resources.
				// This part of the code will run even if the object is being
				// finalized. Unmanaged resources *must* be cleaned up even
				// if finalization takes place only because memory leaks are
				// inherent and the app may not terminate.
				CleanupUnmanagedResources();
			}
		}

		protected void ThrowIfOrDisposedDismissed()
		{
			// Disposal is checked first, so a guard that is both disposed and dismissed reports
			// ObjectDisposedException.
			ThrowIfDisposed();
			ThrowIfDismissed();
		}

		protected void ThrowIfDisposed()
		{
			// If Dispose was called before, throw an ObjectDisposedException.
			if(Disposed)
			{
				throw new ObjectDisposedException( this.GetType().Name );
			}
		}

		protected void ThrowIfDismissed()
		{
			// If Dismiss was called before, throw an InvalidOperationException.
			if(Dismissed)
			{
				string msg = string.Format( CultureInfo.CurrentCulture, "Object {0} has been dismissed.", this.GetType().Name );
				throw new InvalidOperationException( msg );
			}
		}
	}
}
