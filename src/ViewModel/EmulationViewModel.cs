/*
 * Builds and saves a list of emulation entries, each holding a scale work number and a success
 * flag. Activate reads the scales from the database. When autodemodata.json exists in the
 * application's base directory, it merges the scales into the entries stored there; otherwise it
 * makes a fresh entry for each scale. The save command writes the whole collection back to that
 * file as JSON and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Newtonsoft.Json;
using Scales.DataBase;
using Scales.Models;
using Scales.Wpf;

namespace Scales.ViewModel
{
    public class EmulationViewModel : DataBaseViewModel
    {
        private ObservableCollection<EmulationData> _emulationDatas;
        const string fileName = "autodemodata.json";

        public ObservableCollection<EmulationData> EmulationDatas
        {
            get { return _emulationDatas; }
            set
            {
                _emulationDatas = value;
                OnPropertyChanged("EmulationDatas");
            }
        }

        public EmulationViewModel(IDataBase dataBase) : base(dataBase)
        {
            Activate();
        }

        public void Activate()
        {
            try
            {                
                var scales = _dbm.GetScales();
                // The file name is appended directly to BaseDirectory, the folder the application
                // runs from.
                var file = AppDomain.CurrentDomain.BaseDirectory + fileName;
                if (File.Exists(file))
                {
                    var json = File.ReadAllText(file);
                    var emulationDatas = JsonConvert.DeserializeObject<EmulationDatas>(json);
                    var dataList = emulationDatas.Datas;
                    // Scales whose work number (null counts as 0) is not already in the file get a
                    // new entry with Sucess false, and stored entries are kept even if no scale
                    // matches them. Example: the file holds 1 and 2 and the scales have 2 and 5,
                    // so the result is 1, 2, 5.
                    var toAdd = (from a in scales
                                 where dataList == null || dataList.All(b => (a.WorkNumber ?? 0) != b.WorkNumber)
                                 select new EmulationData {WorkNumber = a.WorkNumber ?? 0, Sucess = false});
                    dataList.AddRange(toAdd);
                    this.EmulationDatas = new ObservableCollection<EmulationData>(dataList);
                }
                else
                {
                    var data = from a in scales
                               select new EmulationData { WorkNumber = a.WorkNumber ?? 0, Sucess = false };
                    this.EmulationDatas = new ObservableCollection<EmulationData>(data);
                }
            }
            catch (Exception)
            {
                throw;
            }
            
        }

        private ICommand _saveButton = null;
        public ICommand SaveButtonCommand
        {
            get
            {
                return _saveButton ??
                       (_saveButton = new ExceptionHandlingRelayCommand<Window>(SaveButton));
            }
        }

        private void SaveButton(Window window)
        {
            var file = AppDomain.CurrentDomain.BaseDirectory + fileName;
            // Overwrites the file with the current collection, so the next Activate reloads these
            // flags.
            File.WriteAllText(
                file, 
                JsonConvert.SerializeObject(new EmulationDatas() { Datas = this.EmulationDatas.ToList() }));
            window.Close();
        }
    }
}
