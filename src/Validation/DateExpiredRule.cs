/*
 * Succeeds only when the bound value, cast to DateTime, is strictly earlier than the current local
 * time.
 */
using System;
using System.Windows.Controls;

namespace Scales.Validation {
	public class DateExpiredRule : ValidationRule {
		public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo) {
			var date = (DateTime)value;

			return new ValidationResult(date < DateTime.Now, "Please, enter date before Now()");
		}
	}
}
