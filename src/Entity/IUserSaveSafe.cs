/*
 * Holds a user, an instance model and workspace options as settable properties.
 */
using Scales.Models;

namespace Scales.Entity
{
    public interface IUserSaveSafe
    {
		UserModel User { get; set; }

		InstanceModel InstanceModel { get; set; }

		WorkSpaceModelOptions WorkSpace { get; set; }
	}
}
