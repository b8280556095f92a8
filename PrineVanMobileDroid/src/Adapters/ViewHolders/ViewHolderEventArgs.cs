/*
 * Carries one item of type T as the payload of view holder events.
 */
using System;

namespace PrineVan.Mobile.Droid.Adapters.ViewHolders
{
	public class ViewHolderEventArgs<T> : EventArgs
	{
		public T Item { get; private set; }

		public ViewHolderEventArgs(T item)
		{
			this.Item = item;
		}
	}
}
