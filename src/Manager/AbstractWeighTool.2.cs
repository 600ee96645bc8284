using Scales.Disk.Sdk.Utils;
using Scales.ViewModel;
using System.Collections.Generic;
using System.IO.Ports;

namespace Scales.Manager
{
    public abstract class AbstractWeighTool
    {
        public string ErrorMessage;

        public abstract void Work(WeighingPoint point);

        public abstract bool PreWeigh(List<WeighingPoint> points);

        public abstract void UpdateComPortSettings(ConnectSettingsData csettings);

        public abstract void End();

    }
}
