/*
 * Carries a span of dates plus a count, with no logic.
 */
using System;

namespace Scales.Models
{
    public class DateRange
    {
        public DateTime MinDate { get; set; }
        public DateTime MaxDate { get; set; }

        public int Count { get; set; }
    }
}
