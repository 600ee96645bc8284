/*
 * Holds the last signed-in user id if there is one, the weighing work mode and the emulation flag.
 */
using Scales.ViewModel;

namespace Scales.Models
{
    public class AppSettingsModel
    {

        public int? LastLoginUserId { get; set; }

        public WeightWorkMode WorkMode { get; set; }

        public bool IsEmulationMode { get; set; }
    }
}
