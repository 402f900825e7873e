// Stand-in bench: no instrument can be plugged into these machines, so this program stands in
// for each one that src/Device drives. For each it makes a pty pair with socat, links the
// driver's end as <dir>/COMn and serves the instrument's protocol on the far end. When all ports
// are served it writes <dir>/ready; it runs until it is stopped (bench.sh then stops socat).
using System;
using System.IO;
using System.Threading;

namespace Bench
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: Bench <dir>");
                return 2;
            }

            string dir = args[0];
            Instrument[] instruments =
            {
                new PowerSupply(), new ElectronicLoad(), new PcmSingleMeter(),
                new PcmDualMeter(), new I2CBox(), new RelayCard(Path.Combine(dir, "relays")),
            };
            for (int i = 0; i < instruments.Length; i++)
            {
                instruments[i].Start(Path.Combine(dir, "COM" + (i + 1)));
                Console.WriteLine($"COM{i + 1}: {instruments[i].GetType().Name}");
            }

            File.WriteAllText(Path.Combine(dir, "ready"), "");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
