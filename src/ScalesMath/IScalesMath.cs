/*
 * Contract for two weighing calculations over axis view models split at a border index. One works
 * from measured points to results, and the other computes limits without points.
 */
using System.Collections.Generic;
using Scales.Manager;
using Scales.Models;
using Scales.ViewModel;

namespace Scales.ScalesMath
{
	public interface IScalesMath
	{
		void MathWeightingResult(List<AxisViewModel> asixContexts, int borderIndex, List<WeighingPoint> points, WeighingOptions options  );

		void MathWeightingLimits(List<AxisViewModel> asixContexts, int borderIndex, WeighingOptions options);
	}
}
