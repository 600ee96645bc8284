/*
 * Contract for weighing backends: a tool takes port settings, prepares once for a list of points,
 * fills one point's result per Work call, and reports failures through ErrorMessage.
 */
using Scales.Models;
using Scales.ViewModel;
using System.Collections.Generic;
using System.IO.Ports;

namespace Scales.Manager
{
    public abstract class AbstractWeighTool
    {
        public string ErrorMessage { get; set; }

        public abstract bool PreWeigh(List<WeighingPoint> points);

        public abstract void Work(WeighingPoint point);

        public abstract void UpdateComPortSettings(ConnectSettingsData connectSetting);

        public abstract void End();
    }
}
