// Stands in for the scale driver LibraTool.exe, which talks to the axle scales over a serial port.
// Arguments: "PORT BAUD DATABITS PARITY STOP" and then the work numbers of the scales.
// The weights come from weights.txt beside this program, one line "workNumber;weight" (kg) per scale.
// Output, one line: "0;workNumber,status,weight;..." (status 0 = read, 1 = the file has no weight for it),
// or "1;message" when there is no weights file.
using System;
using System.IO;
using System.Linq;

namespace LibraTool
{
    static class Program
    {
        static int Main(string[] args)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "weights.txt");
            if (!File.Exists(path))
            {
                Console.WriteLine("1;Нет файла весов " + path);
                return 1;
            }
            var weights = File.ReadAllLines(path)
                .Select(a => a.Split(';'))
                .Where(a => a.Length == 2)
                .ToDictionary(a => a[0].Trim(), a => a[1].Trim());
            var results = args.Skip(5).Select(n => weights.ContainsKey(n) ? $"{n},0,{weights[n]}" : $"{n},1,0");
            Console.WriteLine(string.Join(";", new[] { "0" }.Concat(results)));
            return 0;
        }
    }
}
