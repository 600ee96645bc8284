/*
 * Browser abstraction that navigates to a URL and raises Navigating with a string payload.
 */
using System;

namespace Disk.SDK
{
	public interface IBrowser
	{
		void Navigate(string url);

		event EventHandler<GenericSdkEventArgs<string>> Navigating;
	}
}
