using System;

namespace Scales.DataBase
{
    public class AutoCompleteDriverLicenseNumber
    {
        public string DriverName { get; set; }
        public string DriverLicenseNumber { get; set; }
        /// <summary>
        /// The text shows the driver's name followed by the licence number.
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0} {1}", DriverName, DriverLicenseNumber);
        }
        public long Id { get; set; }
    }
}
