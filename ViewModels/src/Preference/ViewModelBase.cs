/*
 * Abstract preference view model that lets subclasses ask CloseRequested subscribers to close it.
 */
namespace ViewModels.Preference
{
	using System;
	using Utilities;

	public abstract class ViewModelBase : Observable
	{
		public event EventHandler CloseRequested;

		protected void RequestClose()
		{
			this.CloseRequested.Raise(this);
		}

		/// <summary>
		/// Does nothing unless a subclass overrides it.
		/// </summary>
		public virtual void OnActivated()
		{
		}
	}
}
