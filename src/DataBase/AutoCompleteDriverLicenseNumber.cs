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

        /// <summary>
        /// Equal by DriverLicenseNumber, the text that the licence list shows, so that a chosen licence
        /// stays chosen when the list is read again after a save.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is AutoCompleteDriverLicenseNumber other && other.DriverLicenseNumber == DriverLicenseNumber;
        }

        public override int GetHashCode()
        {
            return DriverLicenseNumber?.GetHashCode() ?? 0;
        }
        public long Id { get; set; }
    }
}
