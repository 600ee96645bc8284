/*
 * Entity row of stored truck details; the nullable DriverId links it to an AutoCompeteDriver, so a
 * truck can have no driver.
 */
namespace Scales.LiteEntity
{
    using System;
    
    public partial class AutoCompeteTruck
    {    
        public long Id { get; set; }
        public string TruckOwner { get; set; }
        public string TruckOwnerAddress { get; set; }
        public Nullable<long> DriverId { get; set; }
        public string TruckRegMark { get; set; }
        public string TruckBrand { get; set; }
        public string TruckModel { get; set; }
        public string AxisData { get; set; }
    
        public virtual AutoCompeteDriver AutoCompeteDriver { get; set; }
    }
}
