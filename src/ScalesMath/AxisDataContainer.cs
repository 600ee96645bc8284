using System.Collections.Generic;
using Scales.Models;
using Scales.ViewModel;

namespace Scales.ScalesMath
{
    /// <summary>
    /// The axles, options and trailer border of one weighing, as MathWeightingResult gathers them.
    /// </summary>
    public class AxisDataContainer
    {
        public AxisDataContainer(List<AxisViewModel> asixContexts, WeighingOptions options, int borderIndex)
        {
        }
    }
}
