/*
 * Loads and saves the workspace settings as JSON in a file resolved against the current working
 * directory, notifies a subscriber after each save, and hands out one lazily created database
 * instance.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Scales.DataBase;
using Scales.Models;

namespace Scales.WorkSpaceStore
{
    internal class WorkSpaceStore : IWorkSpaceStore
    {
        private string WorkSpacePropertyFileName = "scales.workspace";
        #region IWorkSpaceStore Members

        private IDataBase _dataBase;

        public WorkSpaceModel GetWorkSpace()
        {
            WorkSpaceModel workSpaceModel;
            // A missing, unreadable or malformed file is caught and replaced by the default
            // workspace path.
            try
            {
                var workSpacePropertyJson =  File.ReadAllText(WorkSpacePropertyFileName);
               workSpaceModel = JsonConvert.DeserializeObject<WorkSpaceModel>(workSpacePropertyJson);
            }
            catch (Exception exception)
            {
                workSpaceModel = new WorkSpaceModel(){Path = "./DefaultWorkspace/"};
            }

            // A file containing the JSON literal null deserializes to null and also gets the
            // default.
            if (workSpaceModel == null)
            {
                workSpaceModel = new WorkSpaceModel(){Path = "./DefaultWorkspace/"};
            }
           
            // The folder is created here, so callers get a workspace whose directory exists.
            if (!Directory.Exists(workSpaceModel.Path))
            {
                Directory.CreateDirectory(workSpaceModel.Path);
            }
            return workSpaceModel;
        }

        public void SaveWorkSpace(WorkSpaceModel workSpace)
        {
           
            File.WriteAllText(WorkSpacePropertyFileName,JsonConvert.SerializeObject(workSpace));
            // Runs only after the write succeeds; a throwing write skips the notification.
            Change?.Invoke();
        }

        public Action Change { get; set; }

        public IDataBase DB()
        {
            // Created on first call and reused afterwards.
            return _dataBase ?? (_dataBase = new LiteDataBase());
        }

        #endregion
    }
}
