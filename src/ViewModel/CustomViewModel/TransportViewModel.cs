/*
 * Declares an empty view model that adds no members to DataBaseViewModel.
 */
namespace Scales.ViewModel.CustomViewModel {
	public class TransportViewModel: DataBaseViewModel {
	}
}
