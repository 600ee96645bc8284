/*
 * Describes one scale with its identifiers, state and certification dates. It is serialized with
 * Json.NET, which skips the two text properties that format the dates as day.month.two-digit year.
 */
using Newtonsoft.Json;
using System;

namespace Scales.Models
{
    public class ScaleModel
    {
        public int Id { get; set; }
        public string FactoryNumber { get; set; }
        public bool Deleted { get; set; }
        public bool Operating { get; set; }
        public string SerialNumber { get; set; }
        public DateTime IssueDate { get; set; }
        [JsonIgnore]
        public string IssueDateText { get => IssueDate.ToString("dd.MM.yy"); }
        public DateTime ValidDate { get; set; }
        [JsonIgnore]
        public string ValidDateText { get => ValidDate.ToString("dd.MM.yy"); }
        public int? WorkNumber { get; set; }
    }
}
