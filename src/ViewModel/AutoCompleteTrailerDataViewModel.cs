/*
 * Fills the shared autocomplete editor with trailer entries, loading and deleting them through the
 * database object and matching on the trailer registration mark alone.
 */
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Threading;
using Scales.DataBase;
using Scales.Models;

namespace Scales.ViewModel
{
    public class AutoCompleteTrailerDataViewModel : AutoCompleteDataBaseViewModel<TrailerAutoComplete>
    {
        public override List<TrailerAutoComplete> GetAll()
        {
            return _dbm.GetTrailerAutoComplete();
        }
        protected override void RemoveItem(TrailerAutoComplete selectedItem) { _dbm.RemoveTrailerAutoComplete(selectedItem); }
        /// <summary>
        /// The match is ordinal and case-sensitive on TrailerRegMark, so other fields of the entry
        /// are never searched.
        /// </summary>
        public override bool SearchFunction(TrailerAutoComplete arg, string searchText) { return arg.TrailerRegMark.Contains(searchText); }

        public AutoCompleteTrailerDataViewModel(IDataBase dbm, IAutoCompleteProvider autoCompleteProvider)
            : base(dbm, autoCompleteProvider)
        {
        }
    }
}
