using System;
using System.Diagnostics;

namespace Scales.UpdateManager
{
    public class Updater
    {
        public static void run_program(string filename)
        {
            try
            {
                Process proc = new Process { StartInfo = { FileName = filename } };
                proc.Start();
            }
            catch (Exception)
            {
            }
        }
        public void checkUpdates()
        {

        }
    }
}
