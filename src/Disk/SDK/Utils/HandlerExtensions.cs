using System;
using System.Diagnostics.CodeAnalysis;

namespace Scales.Disk.Sdk.Utils
{
    /// <summary>
    /// Provides extension methods for the EventHandler delegate type.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1020",
            Justification = "The extension methods are meant for internal use.")]
    internal static class HandlerExtensions
    {
        /// <summary>
        /// Raises a given event if it has any subscriber using the sender 
        /// and event argument objects provided.
        /// </summary>
        public static void SafeInvoke<TEventArgs>(
            this EventHandler<TEventArgs> handler,
            object sender,
            TEventArgs args)
            where TEventArgs : EventArgs
        {
            if (handler != null)
                handler(sender, args);
        }
    }

    /// <summary>
    /// Holds a web request and its arguments during asynchronous calls.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1815",
            Justification = "Equality and equality operators are not meant to be used.")]
    internal struct RequestState
    {
        public System.Net.HttpWebRequest Request { get; set; }

        public string RequestArgument { get; set; }
        public string ResponseArgument { get; set; }
    }
}
