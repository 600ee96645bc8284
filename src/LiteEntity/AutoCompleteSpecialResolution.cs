/*
 * Entity row for a special resolution record; the number is text, while both dates and the norm
 * are nullable.
 */
namespace Scales.LiteEntity
{
    using System;
    
    public partial class AutoCompleteSpecialResolution
    {
        public long Id { get; set; }
        public string SpecialResolutionNumber { get; set; }
        public Nullable<System.DateTime> SpecialResolutionDate { get; set; }
        public Nullable<System.DateTime> SpecialResolutionIssueDate { get; set; }
        public Nullable<long> SpecialResolutionNorm { get; set; }
    }
}
