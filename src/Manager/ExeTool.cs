/*
 * Runs the external program LibraTool.exe from the application directory once per weighing and
 * caches its answers. UpdateComPortSettings builds the port part of the command line, and PreWeigh
 * appends the distinct work numbers. PreWeigh then waits for the program, reads the first line it
 * prints and parses it into Results. Work looks up each point's entry there, so it depends on
 * PreWeigh having run, since Results is created only there.
 */
using Scales.Models;
using Scales.ViewModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Scales.Manager
{
    public class ExeTool : AbstractWeighTool
    {
        /// <summary>
        /// Port arguments built by UpdateComPortSettings; null until that method runs.
        /// </summary>
        string Settings;
        int Result;
        List<PainoTieto> Results;
        string outLine;
        bool sucess = false;

        public ExeTool()
        {
        }

        public override bool PreWeigh(List<WeighingPoint> points)
        {
            // Clearing the per-run state keeps results from an earlier run out of this one.
            Results = new List<PainoTieto>();
            outLine = null;
            sucess = false;
            string pathToExe = AppDomain.CurrentDomain.BaseDirectory + "LibraTool.exe";
            if (!System.IO.File.Exists(pathToExe))
            {
                ErrorMessage = "Exe не найден";
                return false;
            }
            // Points without a work number are left out and repeats collapse in first-seen order.
            // For example, work numbers 2, 1, 2 with Settings "COM3 9600  8 None 1" give the
            // arguments "COM3 9600  8 None 1 2 1".
            var workNumbers = points.Where(a => a.WorkNumber.HasValue).Select(a => a.WorkNumber.Value).Distinct();
            string args = $"{this.Settings} {string.Join(" ", workNumbers)}";
            Debug.WriteLine(args);
            var info = new ProcessStartInfo
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true,
                FileName = pathToExe,
                WindowStyle = ProcessWindowStyle.Hidden,
                Arguments = args,
            };
            try
            {
                // Redirected standard output without a shell lets the first printed line be read
                // back below. The using block disposes the process object on every return path.
                using (var process = Process.Start(info))
                {
                    if (process != null)
                    {
                        // Waits at most 5 seconds. A process still running then is killed, so the
                        // read below gets only what it printed before.
                        if (!process.WaitForExit(5000))
                        {
                            process.Kill();
                        }
                        var output = process.StandardOutput;
                        if (!output.EndOfStream)
                        {
                            outLine = output.ReadLine();
                            // A line with a non-zero code gives false with the driver's message.
                            // ParceOutLine may also throw on a bad format, which the outer catch
                            // turns into false.
                            if (outLine != null)
                            {
                                sucess = ParceOutLine();
                                return sucess;
                            }
                        }
                        // Reached when the program printed nothing. It is killed and closed
                        // anyway, each call guarded because Kill throws on a process that has
                        // already exited.
                        try
                        {
                            process.Kill();
                        }
                        catch(Exception ex) {
                            Debug.WriteLine(ex.Message);
                        }
                        try
                        {
                            process.Close();
                        }
                        catch (Exception ex)
                        {
                            Debug.WriteLine(ex.Message);
                        }
                        // sucess is reset at the start of each run, so only this run's output
                        // can make this branch succeed.
                        if (sucess)
                        {
                            return true;
                        }
                        else
                        {
                            ErrorMessage = "Exe not have response";
                            return false;
                        }
                    }
                    else
                    {
                        ErrorMessage = "Exe Process is null";
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Parses "code;point,status,weight;...". Code 0 adds one result per later part:
        /// "0;1,0,1520;2,3,0" adds point 1 succeeding at 1520 and point 2 failing at 0, since only
        /// status 0 means success. Any other code puts the second part in ErrorMessage. Results are
        /// appended to, not replaced.
        /// </summary>
        private bool ParceOutLine()
        {
            string[] parts = outLine.Split(';');
            Result = Convert.ToInt32(parts[0]);
            if (Result == 0) //Значит все ок
            {
                for (int i = 1; i < parts.Length; i++)
                {
                    var fields = parts[i].Split(',');
                    int status = Convert.ToInt32(fields[1]);
                    Results.Add(new PainoTieto()
                    {
                        PointNumber = Convert.ToInt32(fields[0]),
                        kg = true,
                        Sucess = status == 0,
                        Step = 1,
                        Weight = Convert.ToInt32(fields[2])
                    });
                }
                return true;
            }
            else//Ошибка
            {

                ErrorMessage = parts[1];
                return false;
            }
        }

        private void ExeProcess_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            sucess = true;
            outLine = e.Data;
            ParceOutLine();
        }

        public override void Work(WeighingPoint point)
        {
            // Matches on PointNumber. A point with no work number or no entry is left unchanged,
            // and points sharing a work number receive the same result object.
            var pointResult = Results.FirstOrDefault(a => a.PointNumber == point.WorkNumber);
            if (pointResult != null)
            {
                point.ResultModel = pointResult;
                point.Sucess = pointResult.Sucess;
            }
        }

        /// <summary>
        /// StopBits.One maps to 1. Any other value maps to 2.
        /// </summary>
        public override void UpdateComPortSettings(ConnectSettingsData set)
        {
            int stop = set.StopBit == System.IO.Ports.StopBits.One ? 1 : 2;
            // For example, port "com3", 9600 baud, 8 data bits, Parity.None and one stop bit give
            // "COM3 9600  8 None 1"; Parity is written by its enum name.
            this.Settings = $"{set.ComPort.ToUpper()} {set.Bod}  {set.DataBit} {set.Parity} {stop}";
        }

        public override void End()
        {
            
        }
    }
}
