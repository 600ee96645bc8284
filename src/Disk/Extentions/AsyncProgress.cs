using System;
using Disk.SDK;

namespace Scales.Disk.Extentions
{
    /// <summary>
    /// Hands each progress report of a download to the action it was built from.
    /// </summary>
    public class AsyncProgress : IProgress
    {
        private readonly Action<ulong, ulong> _action;

        public AsyncProgress(Action<ulong, ulong> action)
        {
            _action = action;
        }

        public void UpdateProgress(ulong current, ulong total)
        {
            _action(current, total);
        }
    }
}
