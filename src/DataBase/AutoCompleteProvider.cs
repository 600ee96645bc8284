/*
 * Serves autocomplete suggestion lists read straight from the database on every property read,
 * with no caching. Owner, license and brand/model lists drop entries missing the fields they show.
 * The brand and model value lists are built from those filtered lists. UpdateAllAutoComplete
 * raises a change notification for each option property so bound views read them again, which runs
 * fresh queries.
 */
using Scales.ViewModel;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Scales.DataBase {
    public class AutoCompleteProvider : DataBaseViewModel, IAutoCompleteProvider {
        public AutoCompleteProvider(IDataBase dbm) : base(dbm) {
            Debug.Write("");
        }

        public List<String> DriverNameOptions {
            get {
                return _dbm.GetDriverNameOptions();
            }

        }

        public List<String> TracktorRegMarkOptions {
            get {
                return _dbm.GetTracktorRegMarkOptions();
            }
            
        }

        public List<String> TrailerRegMarkOptions {
            get {
                return _dbm.GetTrailerRegMarkOptions();
            }
            
        }

        public List<AutoCompleteOwner> TruckOwnerOptions {
            get {
                // Owners with a null Name are dropped so the suggestion list never holds an empty
                // entry.
                return _dbm.GetTruckOwnerOptions().Where(a => a.Name != null).ToList();
            }
        }

        public List<AutoCompleteDriverLicenseNumber> DriverLicenseNumberOptions {
            get {
                return _dbm.GetDriverLicenseNumberOptions().Where(a => a.DriverLicenseNumber != null).ToList();
            }
        }

        public List<AutoCompleteBrandModel> TruckBrandOptions {
            get {
				// An entry is kept only if both Brand and Model are set, because the value lists
				// below read each field separately.
				return _dbm.GetTruckBrandOptions().Where(a => a.Brand != null && a.Model != null).ToList();                
            }
        }

        public List<String> TruckBrandValuesOptions {
            get {
				// Each read queries the database again through TruckBrandOptions; Distinct
				// collapses repeats, e.g. rows (X, A) and (X, B) give one "X".
				return TruckBrandOptions.Select(a => a.Brand).Distinct().ToList();
            }
        }
        public List<String> TruckModelValuesOptions {
            get {
				return TruckBrandOptions.Select(a => a.Model).Distinct().ToList();
            }
        }
        public List<AutoCompleteBrandModel> TrailerBrandOptions {
            get {
				return _dbm.GetTrailerBrandOptions().Where(a => a.Brand != null && a.Model != null).ToList();                
            }
        }
        
        public List<String> TrailerBrandValuesOptions {
            get {
				return TrailerBrandOptions.Select(a => a.Brand).Distinct().ToList();
            }
        }

        public List<String> TrailerModelValuesOptions {
            get {
				return TrailerBrandOptions.Select(a => a.Model).Distinct().ToList();
            }
        }
        
        public List<AutoCompleteOwner> TrailerOwnerOptions {
            get {
                 return _dbm.GetTrailerOwnerOptions().Where(a => a.Name != null).ToList();
            }
        }
        
        public void UpdateAllAutoComplete() {
            // These strings must match the property names exactly, so renaming a property without
            // changing its name here stops views from refreshing it.
            foreach(var prop in new[]{"DriverNameOptions","TracktorRegMarkOptions","TrailerRegMarkOptions","TruckOwnerOptions","DriverLicenseNumberOptions","TruckBrandOptions","TrailerOwnerOptions","TrailerBrandOptions","TruckBrandValuesOptions","TruckModelValuesOptions","TrailerBrandValuesOptions","TrailerModelValuesOptions"}) {
                RaisePropertyChanged(prop);
            }
        }
    }
}
