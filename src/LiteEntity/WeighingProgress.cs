/*
 * Entity row for one step of a weighing, tied to its Weighings record by WeighingId and referenced
 * by WeighingValues through ProcessId. Flags mark truck or trailer, the scale value may be absent,
 * and its WeighingValues set starts empty.
 */
namespace Scales.LiteEntity
{
    using System;
    using System.Collections.Generic;
    
    public partial class WeighingProgress
    {
        public WeighingProgress()
        {
            this.WeighingValues = new HashSet<WeighingValues>();
        }
    
        public long ProcessId { get; set; }
        public long WeighingId { get; set; }
        public bool Truck { get; set; }
        public bool Trailer { get; set; }
        public Nullable<decimal> ScaleValue { get; set; }
        public bool Saved { get; set; }
        public System.DateTime Date { get; set; }
        public long Border { get; set; }
    
        public virtual ICollection<WeighingValues> WeighingValues { get; set; }
        public virtual Weighings Weighings { get; set; }
    }
}
