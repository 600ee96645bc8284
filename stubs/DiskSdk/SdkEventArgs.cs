// Stands in for the cloud disk SDK's event arguments (Disk.SDK).
using System;

namespace Disk.SDK
{
    public class SdkEventArgs : EventArgs
    {
        public SdkEventArgs(Exception error)
        {
            Error = error;
        }

        public Exception Error { get; }
    }

    public class GenericSdkEventArgs<T> : SdkEventArgs
    {
        public GenericSdkEventArgs(T result, Exception error = null) : base(error)
        {
            Result = result;
        }

        public T Result { get; }
    }
}
