/*
 * Axle distance categories numbered 1 to 5; zero is not a named value.
 */
namespace Scales.Models
{
	public enum AxesDistanceType
	{
		DT_1 = 1,
		DT1_13 = 2,
		DT13_18 = 3,
		DT18_25 = 4,
		DT25 = 5,
	}
}
