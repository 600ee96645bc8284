/*
 * Road kinds numbered 1 to 3 in declaration order; zero is unnamed.
 */
namespace Scales.ViewModel
{
	public enum RoadTypes
	{
		RoadType6 = 1,

		RoadType10,

		RoadType115

	}
}
