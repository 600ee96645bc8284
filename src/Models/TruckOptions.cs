namespace Scales.Models
{
    /// <summary>
    /// Truck and driver fields. Same names as in TruckAutoComplete, without the fill flags or axle
    /// data.
    /// </summary>
    public class TruckOptions
    {
        /// <summary>
        /// Владелец автомобиля
        /// </summary>
        public string TruckOwner { get; set; }
        /// <summary>
        /// Адрес владельца автомобиля
        /// </summary>
        public string TruckOwnerAddress { get; set; }
        /// <summary>
        /// имя водителя
        /// </summary>
        public string DriverName { get; set; }
        /// <summary>
        /// регистрационный знак тягача
        /// </summary>
        public string TruckRegMark { get; set; }
        /// <summary>
        /// марка автомобилья
        /// </summary>
        public string TruckBrand { get; set; }
        /// <summary>
        /// модель автомобиля
        /// </summary>
        public string TruckModel { get; set; }
        /// <summary>
        /// водительские права
        /// </summary>
        public string DriverLicenseNumber { get; set; }
    }
}
