/*
 * Declares the full persistence contract: connection and schema setup, migration, users and roles,
 * scales, settings, weighing records with their progress points and options, report and export
 * data, and the autocomplete and road section lists. Many record kinds have paired get and save
 * calls, and the interface itself says nothing about how storage works.
 */
using System.Collections.Generic;
using Scales.ExportDataManager;
using Scales.Manager;
using Scales.Models;
using Scales.ViewModel;

namespace Scales.DataBase
{
	public interface IDataBase
	{
		bool Connect();

		List<RoleModel> GetRoles();

		List<ScaleModel> GetScales();

		void CreateDatabaseIfNotExists(WorkSpaceModel workSpace);

		void Migration(string path);

		GlobalSettings GetGlobalSettings();

		List<UserModel> GetUsers();

		AppSettingsModel GetAppSettingsModel();

		UserModel AddUser(UserModel user);

		/// <summary>
		/// SaveValue accepts any object, but GetValue&lt;T&gt; reads the value by the same name as
		/// whatever type the caller picks. Nothing in the signature ties the two types together.
		/// </summary>
		void SaveValue(string name, object value);

		T GetValue<T>(string name);

		string GetSettingString(string name);

		ScaleModel AddNewScales(ScaleModel newScale);

		ConnectSettings GetConnectSetting();

		void SaveConnectSettings(ConnectSettings connectSettings);

		void ResetPassword(int id, string newPassword);

		void BlockUser(int id, bool blocked);

		UserModel RemoveUser(UserModel selectedUser);

		/// <summary>
		/// Takes a weighing id, truck and trailer flags, a border index and the measured points,
		/// and returns an int. GetWeighingProgress reads a point list by a process id.
		/// </summary>
		int SaveWeighingProgress(int weighingId, bool truck, bool trailer, int border, List<WeighingPoint> points);

		WeighingModel GetNewWeighing(UserModel user);

		WeighingModel GetWeighing(int id);

		/// <summary>
		/// Takes scale work numbers and returns those that match no undeleted scale.
		/// </summary>
		int[] NotExistsScales(int[] workNumbers);

		int ScalesCount();

		ScaleModel RemoveScales(ScaleModel selectedScale);

		void SaveOptions(int id, WeighingOptions options, bool saved);

		/// <summary>
		/// Offset and count pick a slice of the filtered log. GetWeighingsCount takes the same
		/// filter type, so a pager can use the two together.
		/// </summary>
		List<WeightLabels> GetWeighingsLog(FileterOptions fileter, int offset, int count);

		int GetWeighingsCount(FileterOptions fileterOptions);

		ActData GetReportData(int id);

		DateRange GetExportMaxMinDates();

		/// <summary>
		/// ExportModel and ImportModel share WeighingsExportModel, so what one returns has the
		/// shape the other accepts. Import also takes a user id.
		/// </summary>
		WeighingsExportModel ExportModel(WeighingExportOptionModel model, InstanceModel instanceModel);

		void ImportModel(WeighingsExportModel importModel, int userId);

		WeighingOptions GetReportOptions(int id);

		void SaveGlobalSettings(GlobalSettings settings);

		void SaveAppSettings(AppSettingsModel settings);

		void UpdateScale(int id, ScaleModel editableScale);

		List<string> GetDriverNameOptions();

		List<WeighingPoint> GetWeighingProgress(int processId);

		/// <summary>
		/// The overload without arguments returns every truck entry, and the one with a
		/// registration mark returns a single entry. The trailer methods follow the same pattern.
		/// </summary>
		List<TruckAutoComplete> GetTruckAutoComplete();

		TruckAutoComplete GetTruckAutoComplete(string regMark);

		TrailerAutoComplete GetTrailerAutoComplete(string regMark);

		List<TrailerAutoComplete> GetTrailerAutoComplete();

		void SaveTruckAutoComplete(TruckAutoComplete model);

		void SaveTrailerAutoComplete(TrailerAutoComplete model);

		List<string> GetTracktorRegMarkOptions();

		List<string> GetTrailerRegMarkOptions();

		List<AutoCompleteOwner> GetTruckOwnerOptions();

		List<AutoCompleteDriverLicenseNumber> GetDriverLicenseNumberOptions();

		List<AutoCompleteBrandModel> GetTruckBrandOptions();

		List<RoadSectionModel> GetAllRoadSections();

		void SaveRoadSections(List<RoadSectionModel> optionsRoadSections);

		List<AutoCompleteOwner> GetTrailerOwnerOptions();

		List<AutoCompleteBrandModel> GetTrailerBrandOptions();

		void RemoveTrailerAutoComplete(TrailerAutoComplete selectedItem);

		void RemoveDriverLicenseNumber(AutoCompleteDriverLicenseNumber selectedItem);

		void RemoveTruckAutoComplete(TruckAutoComplete selectedItem);

		/// <summary>
		/// Autocomplete data goes to and from a file by name; false when that fails.
		/// </summary>
		bool ExportAutoComleteData(string fileName);

		bool ImportAutoComleteData(string fileName);
	}
}
