using System;

namespace Scales.Models
{
    public class SpecialResolutionOptions
    {
        /// <summary>
        /// DateTime.Today is used, so both defaults fall at midnight. The issue date defaults to
        /// one month before the resolution date.
        /// </summary>
        public SpecialResolutionOptions()
        {
            SpecialResolutionIssueDate = DateTime.Today.AddMonths(-1);
            SpecialResolutionDate = DateTime.Today;
        }

        /// <summary>
        /// Номер специального разрешения
        /// </summary>
        public string SpecialResolutionNumber { get; set; }

        /// <summary>
        ///  Дата оформления специального разрешения
        /// </summary>
        public DateTime SpecialResolutionDate { get; set; }

        /// <summary>
        /// Дата срока действия специального разрешения
        /// </summary>
        public DateTime SpecialResolutionIssueDate { get; set; }
    }
}
