/*
 * Cargo kinds numbered from 1; zero is not a named member.
 */
namespace Scales.ViewModel
{
	public enum CargoTypes
	{
		Divisible = 1,
		Indivisible
	}
}
