namespace Scales.Models
{
    /// <summary>
    /// Trailer fields only. Same names as in TrailerAutoComplete, without the fill flags or axle
    /// data.
    /// </summary>
    public class TrailerOptions
    {
        /// <summary>
        /// Модель прицепа
        /// </summary>
        public string TrailerModel { get; set; }

        /// <summary>
        /// Владелец прицепа
        /// </summary>
        public string TrailerOwner { get; set; }

        /// <summary>
        /// Марка прицепа
        /// </summary>
        public string TrailerBrand { get; set; }

        /// <summary>
        /// Регистрационный знак прицепа
        /// </summary>
        public string TrailerRegMark { get; set; }

        /// <summary>
        /// Адрес владельца прицепа
        /// </summary>
        public string TrailerOwnerAddress { get; set; }
    }
}
