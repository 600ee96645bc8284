/*
 * Base view model for a window that lists autocomplete entries from a database and lets the user
 * filter and delete them. Subclasses load entries, delete one from the database and decide whether
 * an entry matches search text. This class keeps every loaded entry in AllItems and shows the
 * filtered subset in Items. Editing SearchText narrows or rebuilds Items, the remove command
 * deletes the selected entry, and closing the window tells the autocomplete provider to refresh
 * all its data.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using Scales.DataBase;
using Scales.Wpf;

namespace Scales.ViewModel
{
    public abstract class AutoCompleteDataBaseViewModel<T>: DataBaseViewModel
    {
        /// <summary>
        /// Provider that is told on window close to reload its suggestions, so deletions made here
        /// show up elsewhere.
        /// </summary>
        private readonly IAutoCompleteProvider autoCompleteProvider;

        public abstract List<T> GetAll();
        protected abstract void RemoveItem(T selectedItem);
        public abstract bool SearchFunction(T arg, string searchText);

        #region Event bindings

        private ICommand _WindowClosing = null;
        public ICommand WindowClosingCommand
        {
            get
            {
                return _WindowClosing ??
                       (_WindowClosing = new ExceptionHandlingRelayCommand(WindowClosing));
            }
        }

        private void WindowClosing()
        {
            autoCompleteProvider.UpdateAllAutoComplete();
        }

        public ObservableCollection<T> Items { get; set; }

        private List<T> AllItems { get; set; }

        private T _SelectedItem;

        /// <summary>
        /// Derived from the selection, so the SelectedItem setter raises this name to re-evaluate
        /// the button.
        /// </summary>
        public bool RemoveBtnEnable
        {
            get { return SelectedItem != null; }
        }

        private bool _RemoveBtnEnable;

        private ICommand _RemoveCommand = null;
        public ICommand RemoveCommand
        {
            get
            {
                return _RemoveCommand ??
                       (_RemoveCommand = new ExceptionHandlingRelayCommand(RemoveAction));
            }
        }
        /// <summary>
        /// Deletes from the database first and then from the lists.
        /// </summary>
        private void RemoveAction()
        {
            RemoveItem(SelectedItem);
            AllItems.Remove(SelectedItem);
            Items.Remove(SelectedItem);
            // Resetting through the property, not the field, raises notifications that clear the
            // selection and disable the remove button.
            SelectedItem = default(T);
        }

        public T SelectedItem
        {
            get { return _SelectedItem; }
            set
            {
                _SelectedItem = value;
                OnPropertyChanged("SelectedItem");
                OnPropertyChanged("RemoveBtnEnable");
            }
        }

        private int _SeletedIndex;

        public int SeletedIndex { get
        {
            return this._SeletedIndex;
        }

            set
            {
                this._SeletedIndex = value;

                // An index equal to Items.Count points one past the last row, for example 3 with
                // three items, so any stale selection is cleared.
                if(value == Items.Count && SelectedItem != null)
                {
                    SelectedItem = default(T);
                }
                OnPropertyChanged("SeletedIndex");
            }
        }


        private string _searchText;

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                // The change handler runs before the field is stored so it still gets the previous
                // text to compare against.
                OnSearchTextChange(_searchText, value);
                _searchText = value;
                OnPropertyChanged("SearchText");
            }
        }

        private void OnSearchTextChange(string oldValue, string newValue)
        {
            // When the new text contains the old one, the current matches can only shrink, so
            // non-matching items are removed in place. Any other change rebuilds the list from AllItems.
            if (oldValue != null && newValue != null && newValue.Length > oldValue.Length && newValue.Contains(oldValue))
            {
                // The scan runs over AllItems, and removing an entry that Items no longer holds
                // does nothing. Going from "ab" to "abc" drops entries that matched "ab" but not
                // "abc".
                var listToRemove = AllItems.Where(a => !SearchFunction(a, newValue)).ToList();
                foreach (var item in listToRemove)
                {
                    Items.Remove(item);
                }
            }
            else
            {
                // A new collection replaces the old one, so the notification below is what makes
                // bindings pick it up.
                this.Items = new ObservableCollection<T>(AllItems.Where(a => SearchFunction(a, newValue)));
            }
            RaisePropertyChanged("Items");
        }

        #endregion

        public AutoCompleteDataBaseViewModel(IDataBase dbm, IAutoCompleteProvider autoCompleteProvider) : base(dbm)
        {
            // GetAll runs from this constructor before any derived constructor body, so overrides
            // may rely only on state the base classes have already set.
            this.AllItems = GetAll();
            this.Items = new ObservableCollection<T>(this.AllItems);
            this.autoCompleteProvider = autoCompleteProvider;
        }
    }
}
