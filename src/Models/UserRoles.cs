/*
 * User role levels numbered from 1: Admin is 1, Manager 2 and User 3.
 */
namespace Scales.Models
{
	public enum UserRoles
	{
		Admin = 1,
		Manager,
		User,
	}
}
