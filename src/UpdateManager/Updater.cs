/*
 * Starts an external program by file name, logs any failure and returns whether the start
 * succeeded.
 */
using System;
using System.Diagnostics;

namespace Scales.UpdateManager
{
    public class Updater
    {
        public static bool run_program(string filename)
        {
            try
            {
                // Any exception from starting the process is logged and turned into false, so
                // callers can show their own error.
                Process proc = new Process { StartInfo = { FileName = filename } };
                proc.Start();
                return true;
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex);
                return false;
            }
        }
        public void checkUpdates()
        {

        }
    }
}
