/*
 * Axle owner kind; Unknow is 0, so an unset value reads as Unknow.
 */
namespace Scales.ViewModel
{
	public enum AxisType
	{
		Truck = 1,
		Trailer = 2,
		Unknow = 0
	}
}
