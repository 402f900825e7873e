// Stand-in for the electronic load that LoaderHelper drives: commands end with ';', with or
// without a newline, and each query ('?') and RECall gets one reply line. The load sinks current
// from a fixed 12 V source with 0.1 ohm inside on the bench. While LOAD is ON the current follows
// from the mode and the preset of that mode at the chosen level (CC: the preset current; CR: the
// source across the preset resistance; CV: what pulls the source down to the preset voltage; CP:
// the current that takes the preset power; LED: as CC), and the voltage is what the source keeps
// at that current. While LOAD is OFF every reading is 0. An unknown command or value leaves error
// 1 pending until CLR.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Bench
{
    public sealed class ElectronicLoad : Instrument
    {
        private const double SourceVolts = 12;
        private const double SourceOhms = 0.1;

        private static readonly Regex ValueName =
            new Regex(@"^(LIMIT:(VOLTAGE|CURRENT|POWER)|PRESET:(CC|CR|CV|CP)):(HIGH|LOW)$");

        private sealed class Settings
        {
            public Dictionary<string, double> Values = new Dictionary<string, double>();
            public bool Load;
            public bool Preset;
            public bool Sense;
            public int Mode;
            public string Level = "HIGH";

            public Settings Copy()
            {
                var copy = (Settings)MemberwiseClone();
                copy.Values = new Dictionary<string, double>(Values);
                return copy;
            }
        }

        private readonly Dictionary<string, Settings> stored = new Dictionary<string, Settings>();
        private Settings settings = new Settings();
        private int error;
        private bool remote;

        protected override void Handle()
        {
            foreach (string command in TakeText(';'))
            {
                string[] parts = command.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                string name = parts[0].ToUpperInvariant();
                string argument = parts.Length == 2 ? parts[1].Trim().ToUpperInvariant() : "";
                if (name.EndsWith('?'))
                {
                    ReplyLine(Query(name.TrimEnd('?')));
                }
                else if (name == "RECALL")
                {
                    bool found = stored.TryGetValue(argument, out Settings? recalled);
                    if (found)
                    {
                        settings = recalled!.Copy();
                    }
                    ReplyLine(found ? "1" : "0");
                }
                else if (!Set(name, argument))
                {
                    error = 1;
                }
            }
        }

        private bool Set(string name, string argument)
        {
            switch (name)
            {
                case "LOAD":
                    return OnOff(argument, value => settings.Load = value);
                case "PRESET":
                    return OnOff(argument, value => settings.Preset = value);
                case "SENSE":
                    return OnOff(argument, value => settings.Sense = value);
                case "MODE" when argument is "0" or "1" or "2" or "3" or "4":
                    settings.Mode = argument[0] - '0';
                    return true;
                case "LEVEL" when argument is "LOW" or "HIGH":
                    settings.Level = argument;
                    return true;
                case "CLR":
                    error = 0;
                    return true;
                case "*RST":
                    settings = new Settings();
                    return true;
                case "REMOTE":
                case "LOCAL":
                    remote = name == "REMOTE";
                    return true;
                case "STORE" when argument.Contains(','):
                    stored[argument] = settings.Copy();
                    return true;
                default:
                    if (ValueName.IsMatch(name) && TryNumber(argument, out double value))
                    {
                        settings.Values[name] = value;
                        return true;
                    }
                    return false;
            }
        }

        private static bool OnOff(string argument, Action<bool> set)
        {
            if (argument != "ON" && argument != "OFF")
            {
                return false;
            }
            set(argument == "ON");
            return true;
        }

        private string Query(string name)
        {
            (double volts, double amps) = Measure();
            switch (name)
            {
                case "LOAD": return settings.Load ? "ON" : "OFF";
                case "PRESET": return settings.Preset ? "ON" : "OFF";
                case "SENSE": return settings.Sense ? "ON" : "OFF";
                case "MODE": return settings.Mode.ToString();
                case "LEVEL": return settings.Level;
                case "ERROR": return error.ToString();
                case "NAME": return remote ? "BENCH STAND-IN LOAD (REMOTE)" : "BENCH STAND-IN LOAD";
                case "MEASURE:VOLTAGE": return Format(volts);
                case "MEASURE:CURRENT": return Format(amps);
                case "MEASURE:POWER": return Format(volts * amps);
                case "MEASURE:VC": return Format(volts) + "," + Format(amps);
                default:
                    if (ValueName.IsMatch(name))
                    {
                        return Format(settings.Values.GetValueOrDefault(name));
                    }
                    error = 1;
                    return "";
            }
        }

        private (double Volts, double Amps) Measure()
        {
            if (!settings.Load)
            {
                return (0, 0);
            }

            double preset = settings.Values.GetValueOrDefault(
                $"PRESET:{new[] { "CC", "CR", "CV", "CP", "CC" }[settings.Mode]}:{settings.Level}");
            double amps = settings.Mode switch
            {
                1 => SourceVolts / (preset + SourceOhms),
                2 => Math.Max(0, (SourceVolts - preset) / SourceOhms),
                3 => (SourceVolts - Math.Sqrt(Math.Max(0, SourceVolts * SourceVolts - 4 * SourceOhms * preset)))
                     / (2 * SourceOhms),
                _ => preset,
            };
            amps = Math.Min(amps, SourceVolts / SourceOhms);
            return (SourceVolts - amps * SourceOhms, amps);
        }
    }
}
