/*
 * Runs a weighing on a background thread and reports each point and the overall outcome through
 * delegate callbacks. Weigh picks the demo or real tool, applies any new port settings and starts
 * DoWeigh. DoWeigh prepares the tool, works through Points in up to three passes and then ends the
 * tool. The callbacks fire on that worker thread, so Points, SucessEvent and EndEvent must be set
 * before Weigh.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using Scales.DataBase;
using Scales.Models;
using Scales.ViewModel;
using Scales.Entity;

namespace Scales.Manager
{
    public class WeighManager
    {
        private Thread _thread;

        private IDataBase _db;

        AbstractWeighTool demoTool = new DemoWeighTool();

        AbstractWeighTool realTool = new ExeTool();

        private IUserSaveSafe _saveSafe;
        public WeighManager(IDataBase db, IUserSaveSafe safe)
        {
            try
            {
                _saveSafe = safe;
                _db = db;
            }
            catch (Exception)
            {
                
                throw;
            }
        }

        /// <summary>
        /// Invoked directly from the worker thread, so it must be assigned before Weigh.
        /// </summary>
        public Action<WeighingPoint> SucessEvent;
        /// <summary>
        /// Receives the result, the points on success or null on error, and a message taken from
        /// the tool or the exception.
        /// </summary>
        public Action<EndEventResult, List<WeighingPoint>, string> EndEvent;

        public List<WeighingPoint> Points { get; set; }
        ConnectSettingsData _connectSetting;
        public ConnectSettingsData ConnectSetting
        {
            get { return _connectSetting; }
            set { _connectSetting = value;
                // Marks that the next Weigh must push these settings to the tool.
                connectUpdate = true;
            }
        }
        bool connectUpdate=false;
        public void Weigh()
        {
            var tool = GetWeighTool();

            // Settings are applied to the tool chosen here, before the thread starts, so the port
            // is configured by the time DoWeigh calls PreWeigh.
            if (connectUpdate)
                tool.UpdateComPortSettings(_connectSetting);

            _thread = new Thread(DoWeigh);
            _thread.Start();
        }

        AbstractWeighTool GetWeighTool()
        {
            // Emulation selects the demo tool only for an admin; any other user gets the real tool
            // even in emulation mode.
            if (_db.GetAppSettingsModel().IsEmulationMode
                && _saveSafe.User.Role == (long)UserRoles.Admin)
            {
                return demoTool;
            }
            else
                return realTool;
        }
        private void DoWeigh()
        {
            AbstractWeighTool tool = null;
            try
            {
                tool = GetWeighTool();
                if (tool.PreWeigh(Points))
                {
                    // Three passes over Points: the first works every point, the second retries
                    // only failures, and the third retries again and reports each retried point
                    // even if it still failed. With 2 points, i runs 0 to 5; a point 1 that fails
                    // at i=1 is retried at i=3 and, if still failing, at i=5, where SucessEvent
                    // fires regardless.
                    for (int i = 0; i < Points.Count * 3; i++)
                    {
                        var point = Points[i % Points.Count];
                        if (i >= Points.Count && point.Sucess)
                            continue;
                        tool.Work(point);
                        if (point.Sucess || i >= Points.Count * 2)
                        {
                            SucessEvent(point);
                        }
                    }

                    tool.End();
                    EndEvent(EndEventResult.Sucess, Points, "Успешно");
                }
                else
                {
                    EndEvent(EndEventResult.Error, null, tool.ErrorMessage);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Logger.WriteLog(ex);
                // tool is still null if GetWeighTool itself threw.
                tool?.End();
                EndEvent(EndEventResult.Error, null, ex.Message);
            }

        }
    }
}
