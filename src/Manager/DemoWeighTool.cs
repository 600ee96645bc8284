/*
 * Emulates a scale without hardware. PreWeigh loads canned results from a JSON file beside the
 * executable, keyed by "w" plus the work number. Work then copies a matching entry into the point
 * or, when there is none, invents a random result. Port settings and End do nothing.
 */
using Newtonsoft.Json;
using Scales.Models;
using Scales.ViewModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;

namespace Scales.Manager
{
    public class DemoWeighTool : AbstractWeighTool
    {
        private Random _random;
        public Dictionary<string, EmulationData> Data;
        const string fileName = "autodemodata.json";

        public DemoWeighTool() : base()
        {
            _random = new Random();
        }

        public override bool PreWeigh(List<WeighingPoint> points)
        {
            try
            {
                string path = $@"{AppDomain.CurrentDomain.BaseDirectory}{fileName}";
                string json = File.ReadAllText(path);
                // Any failure is swallowed: a missing file, bad JSON, or two entries with the same
                // work number, since ToDictionary throws on duplicate keys. Data is left as it
                // was, null if it was never loaded, so PreWeigh always reports success.
                Data = JsonConvert.DeserializeObject<EmulationDatas>(json).Datas.ToDictionary(a => $"w{a.WorkNumber}", a => a);
            }
            catch (Exception) { }
            return true;
        }

        public override void Work(WeighingPoint point)
        {
            Thread.Sleep(50);
            string key = $"w{point.WorkNumber}";
            if (Data != null && Data.ContainsKey(key))
            {
                var emulationData = Data[key];
                point.ResultModel = new PainoTieto
                {
                    tila = WeightResult.EI_PUNNITUSTA,
                    Weight = emulationData.Result ?? 0,
                    kg = true,
                    Step = 1
                };
                point.Sucess = emulationData.Sucess;
            }
            else
            {
                // Next(10) returns 0 to 9, so values 3 to 9 succeed: about 7 calls in 10 get a
                // weight of 50 to 299 kg, and the rest fail and keep their old ResultModel.
                if (2 < _random.Next(10))
                {
                    point.Sucess = true;
                    point.ResultModel = new PainoTieto
                    {
                        tila = WeightResult.EI_PUNNITUSTA,
                        Weight = _random.Next(50, 300),
                        kg = true,
                        Step = 1
                    };
                }
                else
                {
                    point.Sucess = false;
                }
            }
        }

        public override void UpdateComPortSettings(ConnectSettingsData connectSetting)
        {
        }

        public override void End()
        {
        }
    }
}
