/*
 * Pairs an instance identifier with a date, with no logic.
 */
using System;

namespace Scales.Models
{
    public class InstanceModel
    {
        public Guid InstanceId { get; set; }
        public DateTime InstanceDate { get; set; }
    }
}
