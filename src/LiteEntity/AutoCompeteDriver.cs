/*
 * Entity row for a stored driver; the constructor sets AutoCompeteTruck to an empty set so new
 * instances never return null there.
 */
namespace Scales.LiteEntity
{
    using System.Collections.Generic;
    
    public partial class AutoCompeteDriver
    {
        public AutoCompeteDriver()
        {
            this.AutoCompeteTruck = new HashSet<AutoCompeteTruck>();
        }
    
        public long Id { get; set; }
        public string DriverName { get; set; }
        public string DriverLicenseNumber { get; set; }
    
        public virtual ICollection<AutoCompeteTruck> AutoCompeteTruck { get; set; }
    }
}
