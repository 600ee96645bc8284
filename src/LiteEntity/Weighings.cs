/*
 * Entity row for one weighing session by a user, with date, options text, save and print state,
 * overweight flags and workspace id. UserId links it to Users, and its saved-entry and progress
 * collections start empty in the constructor.
 */
namespace Scales.LiteEntity
{
    using System;
    using System.Collections.Generic;
    
    public partial class Weighings
    {
        public Weighings()
        {
            this.SavedWeighings = new HashSet<SavedWeighings>();
            this.WeighingProgress = new HashSet<WeighingProgress>();
        }
    
        public long Id { get; set; }
        public System.DateTime WeighingsDate { get; set; }
        public long UserId { get; set; }
        public string WeighingOptions { get; set; }
        public bool Saved { get; set; }
        public bool Printed { get; set; }
        public int PrintedCount { get; set; }
        public System.DateTime SaveDate { get; set; }
        public bool Overweight { get; set; }
        public bool AxisOverweight { get; set; }
        public string WorkSpaceId { get; set; }
    
        public virtual ICollection<SavedWeighings> SavedWeighings { get; set; }
        public virtual Users Users { get; set; }
        public virtual ICollection<WeighingProgress> WeighingProgress { get; set; }
    }
}
