/*
 * Distance unit setting; Meters is 0 and so is the default, and Millimeters is 1.
 */
namespace Scales.Models
{
	public enum DistanceFormat
	{
		Meters = 0,
		Millimeters = 1
	}
}
