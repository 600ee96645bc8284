/*
 * Fills the shared autocomplete editor with truck entries, loading and deleting them through the
 * database object and matching on the truck registration mark alone.
 */
using System.Collections.Generic;
using System.Linq;
using Scales.DataBase;
using Scales.Models;

namespace Scales.ViewModel
{
    public class AutoCompleteTruckDataViewModel : AutoCompleteDataBaseViewModel<TruckAutoComplete>
    {
        public override List<TruckAutoComplete> GetAll()
        {
            return _dbm.GetTruckAutoComplete();
        }
        protected override void RemoveItem(TruckAutoComplete selectedItem) { _dbm.RemoveTruckAutoComplete(selectedItem); }
        /// <summary>
        /// The match is ordinal and case-sensitive on TruckRegMark, so searching "x" misses a mark
        /// written "X".
        /// </summary>
        public override bool SearchFunction(TruckAutoComplete arg, string searchText) { return arg.TruckRegMark.Contains(searchText); }
        public AutoCompleteTruckDataViewModel(IDataBase dbm, IAutoCompleteProvider autoCompleteProvider)
            : base(dbm, autoCompleteProvider)
        {
        }
    }
}
