// Stand-in for the programmable power supply that PowerHelper drives: text lines ending in "\n".
// "NAME VALUE" sets and "NAME?" returns the setpoint of VOLT, CURR, VOLT:PROT and CURR:PROT;
// OUTP 1 and 0 switch the output. The output feeds a fixed 10 ohm resistor on the bench, so while
// it is on the supply delivers the smaller of VOLT / 10 A and its CURR limit, and the voltage that
// current makes across the resistor; MEAS:VOLT? and MEAS:CURR? return those, and 0 while it is off.
using System;
using System.Collections.Generic;

namespace Bench
{
    public sealed class PowerSupply : Instrument
    {
        private const double LoadOhms = 10;

        private readonly Dictionary<string, double> setpoints = new Dictionary<string, double>
        {
            ["VOLT"] = 0, ["CURR"] = 0, ["VOLT:PROT"] = 0, ["CURR:PROT"] = 0,
        };

        private bool output;

        protected override void Handle()
        {
            foreach (string line in TakeText('\n'))
            {
                string[] parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                string name = parts[0].ToUpperInvariant();
                if (name.EndsWith('?'))
                {
                    string? reply = Query(name.TrimEnd('?'));
                    if (reply != null)
                    {
                        ReplyLine(reply);
                    }
                }
                else if (name == "OUTP" && parts.Length == 2)
                {
                    output = parts[1].Trim() == "1";
                }
                else if (setpoints.ContainsKey(name) && parts.Length == 2 && TryNumber(parts[1], out double value))
                {
                    setpoints[name] = value;
                }
                // SYST:RWL, SYST:LOC, SYST:BEEP and *CLS are accepted and change nothing here.
            }
        }

        private string? Query(string name)
        {
            double current = output ? Math.Min(setpoints["VOLT"] / LoadOhms, setpoints["CURR"]) : 0;
            switch (name)
            {
                case "MEAS:CURR":
                    return Format(current);
                case "MEAS:VOLT":
                    return Format(current * LoadOhms);
                case "OUTP":
                    return output ? "1" : "0";
                default:
                    return setpoints.TryGetValue(name, out double value) ? Format(value) : null;
            }
        }
    }
}
