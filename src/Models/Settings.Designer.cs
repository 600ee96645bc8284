using System.Resources;

namespace Scales.Models
{
    /// <summary>
    /// The program's string resources (Settings.resx).
    /// </summary>
    public class Settings
    {
        private static ResourceManager _resourceManager;

        public static ResourceManager ResourceManager =>
            _resourceManager ?? (_resourceManager = new ResourceManager("Scales.Models.Settings", typeof(Settings).Assembly));

        public static string Yes => ResourceManager.GetString("Yes");

        public static string No => ResourceManager.GetString("No");

        public static string OverweightAndAxisOverweight => ResourceManager.GetString("OverweightAndAxisOverweight");

        public static string AxisOverweight => ResourceManager.GetString("AxisOverweight");

        public static string OverweightWeigh => ResourceManager.GetString("OverweightWeigh");

        public static string Divisible => ResourceManager.GetString("Divisible");

        public static string Indivisible => ResourceManager.GetString("Indivisible");

        public static string Asix => ResourceManager.GetString("Asix");

        public static string ShortPasswordError => ResourceManager.GetString("ShortPasswordError");

        public static string UserLoginError => ResourceManager.GetString("UserLoginError");

        public static string NotExistRoleError => ResourceManager.GetString("NotExistRoleError");

        public static string UserLoginExistError => ResourceManager.GetString("UserLoginExistError");
    }
}
