/*
 * Weighing mode; ByAxis is 0, so it is the default value.
 */
namespace Scales.ViewModel
{
	public enum WeightWorkMode
	{
		ByAxis = 0,
		ByTransport = 1
	}
}
