/*
 * Provides the suggestion lists for drivers, registration marks, owners, licence numbers and truck
 * and trailer brands and models. Through INotifyPropertyChanged, bound views can learn when a list
 * changes. UpdateAllAutoComplete is the one refresh method.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Scales.DataBase
{
	public interface IAutoCompleteProvider : INotifyPropertyChanged
	{
		List<string> DriverNameOptions { get; }

		List<string> TracktorRegMarkOptions { get; }

		List<string> TrailerRegMarkOptions { get; }

		List<AutoCompleteOwner> TruckOwnerOptions { get; }

		List<AutoCompleteDriverLicenseNumber> DriverLicenseNumberOptions { get; }

		List<AutoCompleteBrandModel> TruckBrandOptions { get; }

		List<string> TruckBrandValuesOptions { get; }

		List<string> TruckModelValuesOptions { get; }

		List<AutoCompleteBrandModel> TrailerBrandOptions { get; }

		List<string> TrailerBrandValuesOptions { get; }

		List<string> TrailerModelValuesOptions { get; }

		List<AutoCompleteOwner> TrailerOwnerOptions { get; }

		void UpdateAllAutoComplete();
	}
}
