/*
 * Holds the signed-in user, workspace options and a per-installation identity record. On first
 * access the identity is read from instance.json, or, if that file is absent, created with a fresh
 * GUID and UTC timestamp and written there.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using Scales.Models;

namespace Scales.Entity
{
    public class SaveSafe : IUserSaveSafe
    {
        InstanceModel _instanceModel;
        /// <summary>
        /// The path is relative, so the file is resolved against the process's current directory.
        /// </summary>
        const string instanceJson = "./instance.json";

        public UserModel User { get; set; }
        public WorkSpaceModelOptions WorkSpace { get; set; }
        

        public SaveSafe()
        {
            WorkSpace=new WorkSpaceModelOptions();
        }

        public InstanceModel InstanceModel
        {
            // A null result, such as a file holding the JSON literal null, leaves the field null,
            // so the next access reads the file again.
            get { return _instanceModel??(_instanceModel=InitInstance()); }
            set { _instanceModel = value; }
        }

        InstanceModel InitInstance()
        {
            if(!File.Exists(instanceJson))
            {
                var instance = new InstanceModel
                {
                    InstanceId = Guid.NewGuid(),
                    InstanceDate=DateTime.UtcNow
                };
                var text = JsonConvert.SerializeObject(instance);
                File.WriteAllText(instanceJson, text);
                return instance;
            }
            else
            {
                var text = File.ReadAllText(instanceJson);
                return JsonConvert.DeserializeObject<InstanceModel>(text);
            }
        }
    }
}
