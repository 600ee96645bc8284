/*
 * Outcome of an end event; Error is 1, and Sucess follows as 2.
 */
namespace Scales.Manager
{
	public enum EndEventResult
	{
		Error = 1,
		Sucess
	}
}
