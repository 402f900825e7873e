using System;
using System.Collections.Generic;
using System.IO;
using GallaNix.Device;
using GallaNix.Events;
using GallaNix.Files;

namespace Example
{
    /// <summary>One reading, as it goes to the CSV file.</summary>
    public class Reading
    {
        public string Name { get; set; }
        public double Value { get; set; }
    }

    /// <summary>
    /// A bench program in short: it drives the power supply on COM1 of the bench that
    /// GALLANIX_BENCH names, publishes each reading through EaHelper to a subscriber that prints
    /// it, and writes the readings to readings.csv.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            string port = Path.Combine(Environment.GetEnvironmentVariable("GALLANIX_BENCH") ?? ".", "COM1");
            var readings = new List<Reading>();
            EaHelper.Subscribe<double>(Print);

            using var power = new PowerHelper(port);
            if (!power.Open(port))
            {
                return 1;
            }

            power.SetVoltage(12);
            power.SetCurrent(1);
            power.SetOutputON();
            foreach ((string name, double value) in new[] { ("Voltage", power.GetRealVoltage()), ("Current", power.GetRealCurrent()) })
            {
                EaHelper.Publish(new TEventArgs<double>(power, name, value));
                readings.Add(new Reading { Name = name, Value = value });
            }
            power.SetOutputOFF();

            string file = Path.GetFullPath("readings.csv");
            readings.WriteToCsv(file);
            Console.WriteLine($"Readings written to {file}");
            return 0;
        }

        private static void Print(TEventArgs<double> args)
        {
            Console.WriteLine($"{args.ParaName}: {args.Value}");
        }
    }
}
