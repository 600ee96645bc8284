/*
 * Region setting; Tatarstan is 0 and so is the default, and Altai is 1.
 */
namespace Scales.Models
{
	public enum RegionType
	{
		Tatarstan = 0,
		Altai
	}
}
