/*
 * Builds the application's dependency container and exposes each view model as a property, so XAML
 * can bind to all of them through one locator object. The constructor points the common
 * ServiceLocator at SimpleIoc.Default and registers services and view models. Every property then
 * resolves its type from that container on each read, so the constructor must run before any
 * property is read. SimpleIoc creates an instance on first request, returns that same default
 * instance afterwards, and injects registered services into constructors. Properties differ in how
 * they handle resolution failures: most let the exception propagate, one also logs to the console,
 * one writes a log file, and one returns null.
 */
using System;
using System.Windows.Input;
using Scales.Wpf;
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;
using Scales.DataBase;
using Scales.Entity;
using Scales.Manager;
using Scales.ScalesMath;
using Scales.UpdateManager;
using Scales.WorkSpaceStore;

namespace Scales.ViewModel
{
    public class ViewModelLocator
    {
        /// <summary>
        /// Holds the cached command; it stays null until OpenEmulationSettingsCommand is first
        /// read, which creates and stores it.
        /// </summary>
        private ICommand _OpenEmulationSettings = null;

        /// <summary>
        ///     Initializes a new instance of the MainViewModelLocator class.
        /// </summary>
        public ViewModelLocator()
        {
            try
            {
                Console.WriteLine("ViewModelsCreateStart");
                // This has to come first, because ServiceLocator.Current fails until a provider is
                // set and every property below reads through it. The lambda returns the shared
                // SimpleIoc.Default, so the registrations made here are exactly what the
                // properties later resolve.
                ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

                // These calls map interfaces to implementations and construct nothing yet. When a
                // view model's constructor asks for IDataBase, the container builds a LiteDataBase
                // at that moment. So these mappings only need to exist before the first resolve,
                // not before the view model registrations that follow.
                SimpleIoc.Default.Register<IUpdateManager, UpdateManager.UpdateManager>();
                SimpleIoc.Default.Register<IWorkSpaceStore, WorkSpaceStore.WorkSpaceStore>();
                SimpleIoc.Default.Register<IDataBase, LiteDataBase>();
                SimpleIoc.Default.Register<IUserSaveSafe, SaveSafe>();
                SimpleIoc.Default.Register<IAutoCompleteProvider, AutoCompleteProvider>();
                SimpleIoc.Default.Register<IScalesMath, ScalesMath.ScalesMath>();
                SimpleIoc.Default.Register<ExportDataManager.IExportImportManager, ExportDataManager.ExportImportManager>();

                SimpleIoc.Default.Register<SettingsViewModel>();
                SimpleIoc.Default.Register<GlobalSettingsViewModel>();
                SimpleIoc.Default.Register<WorkViewModel>();
                SimpleIoc.Default.Register<LoginViewModel>();
                SimpleIoc.Default.Register<LogViewModel>();
                // Registers the locator type itself so the Locator property can resolve one. That
                // instance is built by the container, not taken from this object.
                SimpleIoc.Default.Register<ViewModelLocator>();
                SimpleIoc.Default.Register<WeighManager>();
                SimpleIoc.Default.Register<WeighingSettingsViewModel>();
                SimpleIoc.Default.Register<ConnectSettingsViewModel>();
                SimpleIoc.Default.Register<UsersManagementViewModel>();
                SimpleIoc.Default.Register<EmulationViewModel>();
                SimpleIoc.Default.Register<WorkspaceSelectorViewModel>();
                SimpleIoc.Default.Register<UpdateViewModel>();

                SimpleIoc.Default.Register<AutoCompleteTruckDataViewModel>();
                SimpleIoc.Default.Register<AutoCompleteTrailerDataViewModel>();
                SimpleIoc.Default.Register<AutoCompleteDriveerDataViewModel>();

                SimpleIoc.Default.Register<MessageManager>();

                Console.WriteLine("ViewModelsCreateEnd");
            }
            catch (Exception)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Each read goes back to the container and the locator keeps no copy. Repeated reads
        /// return whatever the container holds as the default instance.
        /// </summary>
        public MessageManager Messages => ServiceLocator.Current.GetInstance<MessageManager>();

        public IAutoCompleteProvider AutoComplete
        {
            get
            {
                try
                {
                    return ServiceLocator.Current.GetInstance<IAutoCompleteProvider>();
                }
                catch (Exception e)
                {
                    // Writes the exception to standard output before rethrowing it unchanged, so
                    // the failure leaves a trace even if the caller discards the exception.
                    Console.WriteLine(e);
                    throw;
                }

            }
        }


        public GlobalSettingsViewModel GlobalSettings
        {
            get
            {
                
                try
                {
                    return ServiceLocator.Current.GetInstance<GlobalSettingsViewModel>();
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
        public WorkViewModel Work
        {
            get
            {
                try
                {
                    return ServiceLocator.Current.GetInstance<WorkViewModel>();
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
        public SettingsViewModel Settings
        {
            get
            {
                try
                {
                    return ServiceLocator.Current.GetInstance<SettingsViewModel>();
                }
                catch (Exception)
                {
                    throw;
                }
                
            }
        }


        public EmulationViewModel Emulation => ServiceLocator.Current.GetInstance<EmulationViewModel>();
        
        public UpdateViewModel Update
        {
            get
            {
                try
                {
                    return ServiceLocator.Current.GetInstance<UpdateViewModel>();
                }
                catch (Exception)
                {
                    // Any resolution failure yields null instead of an exception, so a binding to
                    // Update sees no view model rather than a thrown error.
                    return null;
                }
                
            }
        }

        public WorkspaceSelectorViewModel WorkSpace => ServiceLocator.Current.GetInstance<WorkspaceSelectorViewModel>();

        public LoginViewModel Login
        {
            get
            {
                try
                {
                   return ServiceLocator.Current.GetInstance<LoginViewModel>();
                   
                }
                catch (Exception ex)
                {
                    // Overwrites ./Log.txt, resolved against the current working directory, with
                    // the message and complete stack trace, then rethrows the original exception.
                    // A later failure replaces the earlier log.
                    System.IO.File.WriteAllText("./Log.txt", ex.ToMessageAndCompleteStacktrace());
                    throw;
                }
            }
        }

        public ICommand OpenEmulationSettingsCommand
        {
            // Created on first read and reused afterwards; the ?? assignment keeps a single
            // command object per locator instance.
            get { return _OpenEmulationSettings ?? (_OpenEmulationSettings = new ExceptionHandlingRelayCommand(OpenEmulationSettings)); }
        }

        private void OpenEmulationSettings()
        {
        }

        public LogViewModel Log
        {
            get
            {
                try
                {
                    return ServiceLocator.Current.GetInstance<LogViewModel>();
                }
                catch (Exception)
                {

                    throw;
                }
            }
        }

        public ViewModelLocator Locator => ServiceLocator.Current.GetInstance<ViewModelLocator>();
        public WeighingSettingsViewModel WeighingSettings => ServiceLocator.Current.GetInstance<WeighingSettingsViewModel>();


        public ConnectSettingsViewModel ConnectSettings => ServiceLocator.Current.GetInstance<ConnectSettingsViewModel>();


        public UsersManagementViewModel UsersManagement => ServiceLocator.Current.GetInstance<UsersManagementViewModel>();

        public ReportViewerViewModel ReportViewer => ServiceLocator.Current.GetInstance<ReportViewerViewModel>();



        /// <summary>
        /// There are three autocomplete view models, one each for truck, trailer and driver data,
        /// registered separately in the constructor and resolved on demand like the rest.
        /// </summary>
        public AutoCompleteTruckDataViewModel AutoCompleteTruck => ServiceLocator.Current.GetInstance<AutoCompleteTruckDataViewModel>();

        public AutoCompleteTrailerDataViewModel AutoCompleteTrailer => ServiceLocator.Current.GetInstance<AutoCompleteTrailerDataViewModel>();

        public AutoCompleteDriveerDataViewModel AutoCompleteDriver => ServiceLocator.Current.GetInstance<AutoCompleteDriveerDataViewModel>();






        public static void Cleanup()
        {
        }
    }
}
