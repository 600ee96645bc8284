/*
 * Fills the shared autocomplete editor with driver licence number entries. Loading and deletion go
 * to the database object, and an entry matches when its ToString text contains the search text.
 */
using System.Collections.Generic;
using Scales.DataBase;

namespace Scales.ViewModel
{
    public class AutoCompleteDriveerDataViewModel : AutoCompleteDataBaseViewModel<AutoCompleteDriverLicenseNumber>
    {
        public override List<AutoCompleteDriverLicenseNumber> GetAll()
        {
            return _dbm.GetDriverLicenseNumberOptions();
        }

        protected override void RemoveItem(AutoCompleteDriverLicenseNumber selectedItem) { _dbm.RemoveDriverLicenseNumber(selectedItem); }

        /// <summary>
        /// string.Contains is ordinal and case-sensitive, so "ab" does not match an entry whose
        /// text is "AB12".
        /// </summary>
        public override bool SearchFunction(AutoCompleteDriverLicenseNumber arg, string searchText) { return arg.ToString().Contains(searchText); }
        public AutoCompleteDriveerDataViewModel(IDataBase dbm, IAutoCompleteProvider autoCompleteProvider)
            : base(dbm, autoCompleteProvider)
        {
        }
    }
}
