/*
 * Abstract base for the view models that hold a database handle. It gives them a cached
 * window-closing command, a property-change hook they can override, and a Dispose that only
 * forwards to the overridable OnDispose.
 */
using System.Runtime.CompilerServices;
using GalaSoft.MvvmLight;
using Scales.DataBase;
using System.Windows.Input;
using Scales.Wpf;

namespace Scales.ViewModel
{
    public abstract class DataBaseViewModel : ViewModelBase
    {
        protected readonly IDataBase _dbm;

        private ICommand _WindowClosing;

        /// <summary>
        /// Leaves _dbm null, so subclasses built this way must not use the database field.
        /// </summary>
        public DataBaseViewModel() { }

        public ICommand WindowClosing => _WindowClosing ??
          (_WindowClosing = new ExceptionHandlingRelayCommand(OnWindowClosing));

        public virtual void OnWindowClosing() { }

        protected DataBaseViewModel(IDataBase dbm)
        {
            _dbm = dbm;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            RaisePropertyChanged(propertyName);
        }

        public void Dispose()
        {
            OnDispose();
        }

        protected virtual void OnDispose()
        {

        }
    }
}
