/*
 * Update contract with events for a new AppVersion and for progress given as two ulong counts.
 */
using System;

namespace Scales.UpdateManager
{
    public interface IUpdateManager
    {
        event Action<AppVersion> NewversionEvent;

        event Action<ulong, ulong> UpdateProgress;

        AppVersion UpdateCondidat { get; set; }

        void UpdateApp();
    }
}
