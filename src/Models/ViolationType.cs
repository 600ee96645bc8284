/*
 * Violation kinds; FullAndAxis is 0, so an unset value reads as FullAndAxis, not None.
 */
namespace Scales.Models
{
	public enum ViolationType
	{
		FullAndAxis = 0,
		Full = 1,
		Axis = 2,
		None = 3
	}
}
