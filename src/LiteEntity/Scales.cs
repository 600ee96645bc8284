/*
 * Entity row for one scale device with its numbers, validity and issue dates and status flags. The
 * name Scales is also a namespace and a DbSet property, which is why SqLiteDataBase writes the
 * type with global::.
 */
namespace Scales.LiteEntity
{
    using System;
    using System.Collections.Generic;
    
    public partial class Scales
    {
        public Scales()
        {
            this.WeighingValues = new HashSet<WeighingValues>();
        }
    
        public long Id { get; set; }
        public short WorkNumber { get; set; }
        public string FactoryNumber { get; set; }
        public string SerialNumber { get; set; }
        public System.DateTime ValidDate { get; set; }
        public bool Deleted { get; set; }
        public bool Operating { get; set; }
        public System.DateTime IssueDate { get; set; }
    
        public virtual ICollection<WeighingValues> WeighingValues { get; set; }
    }
}
