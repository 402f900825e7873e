using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using GallaNix.Device;
using Xunit;

// The drivers read with timeouts of 50 ms: no other test class runs beside them.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GallaNix.Tests
{
    /// <summary>
    /// The drivers against the stand-in bench in stubs/, which bench.sh starts and names in
    /// GALLANIX_BENCH. One class, so that no two tests share a port at once.
    /// </summary>
    public class DeviceTests
    {
        /// <summary>
        /// Read on every use, so a run outside bench.sh fails here with a clear message rather than
        /// on a missing port.
        /// </summary>
        private static string Bench => Environment.GetEnvironmentVariable("GALLANIX_BENCH")
            ?? throw new InvalidOperationException("Run the tests through stubs/bench.sh, which starts the stand-in bench.");

        private static string Port(int number) => Path.Combine(Bench, "COM" + number);

        /// <summary>
        /// Fails the test at once if the port does not open, so no later assert runs against a
        /// closed driver.
        /// </summary>
        private static T Opened<T>(T device, int number) where T : ComBase
        {
            Assert.True(device.Open(Port(number)));
            return device;
        }

        [Fact]
        public void ComBaseWritesReadsAndQueries()
        {
            using var port = Opened(new ComBase(Port(1)), 1);
            Assert.True(port.Write(Encoding.ASCII.GetBytes("VOLT 5\n")));
            // QueryLine strips the line ending, while Query with a count returns the raw 12 bytes:
            // ten of value plus the carriage return and newline.
            Assert.Equal("5.00000E+0", port.QueryLine("VOLT?"));

            byte[] reply = port.Query(Encoding.ASCII.GetBytes("VOLT?\n"), 12);
            Assert.Equal("5.00000E+0\r\n", Encoding.ASCII.GetString(reply));

            // Two commands in one write; the supply answers only the query, so after ReadLineBytes
            // nothing is pending and ReadBytes(1) gives null.
            port.Write(Encoding.ASCII.GetBytes("CURR 0.5\nCURR?\n"));
            Assert.Equal("5.00000E-1", Encoding.ASCII.GetString(port.ReadLineBytes()));
            Assert.Null(port.ReadBytes(1));
            Assert.True(port.Close());
            Assert.False(port.IsOpen);
        }

        [Fact]
        public void PowerSupplyDeliversWhatWasSet()
        {
            using var power = Opened(new PowerHelper(Port(1)), 1);
            power.SetRWLockMode();
            power.ClearError();
            power.SetVoltage(12.5);
            power.SetCurrent(1);
            power.SetMaxVoltage(13.2);
            power.SetMaxCurrent(2);
            Assert.Equal(12.5, power.GetVoltage());
            Assert.Equal(1, power.GetCurrent());
            Assert.Equal(13.2, power.GetMaxVoltage());
            Assert.Equal(2, power.GetMaxCurrent());
            // The output is still off, so the measured voltage is 0 whatever the setpoints.
            Assert.Equal(0, power.GetRealVoltage());

            // The bench's 10 ohm resistor: 12.5 V would draw 1.25 A, so the 1 A limit holds.
            power.SetOutputON();
            Assert.Equal(1, power.GetRealCurrent());
            // 1 A through 10 ohms gives 10 V.
            Assert.Equal(10, power.GetRealVoltage());
            // With the limit raised to 2 A the resistor sets the current: 12.5 / 10 = 1.25 A, and
            // 1.25 × 10 = 12.5 V.
            power.SetCurrent(2);
            Assert.Equal(1.25, power.GetRealCurrent());
            Assert.Equal(12.5, power.GetRealVoltage());

            power.SetOutputOFF();
            Assert.Equal(0, power.GetRealCurrent());

            // Under a locale with a decimal comma the supply still gets and gives points.
            CultureInfo previous = CultureInfo.CurrentCulture;
            // A clone of the invariant culture with only the decimal separator changed, so nothing
            // else in number formatting differs.
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            CultureInfo.CurrentCulture = comma;
            try
            {
                power.SetVoltage(11.5);
                power.SetCurrent(0.5);
                power.SetMaxVoltage(12.5);
                power.SetMaxCurrent(1.5);
                Assert.Equal(new[] { 11.5, 0.5, 12.5, 1.5 }, new[] { power.GetVoltage(), power.GetCurrent(), power.GetMaxVoltage(), power.GetMaxCurrent() });
            }
            finally
            {
                // Restored in finally so a failing assert does not leave later tests under the
                // comma culture.
                CultureInfo.CurrentCulture = previous;
            }
            power.Beep();
            power.SetLOCalMode();
        }

        [Fact]
        public void ElectronicLoadKeepsSettingsAndMeasures()
        {
            using var load = Opened(new LoaderHelper(Port(2)), 2);
            load.Reset();
            load.Remote();
            load.SetMaxVoltage(30);
            load.SetMinVoltage(1);
            load.SetMaxCurrent(20);
            load.SetMinCurrent(0.5);
            load.SetMaxPower(200);
            load.SetMinPower(2);
            load.SetHighVoltage(11.5);
            // Low is set above high here, 11.9 V against 11.5 V; the readback shows the load keeps
            // each preset as given without reordering them.
            load.SetLowVoltage(11.9);
            load.SetHighCurrent(2);
            load.SetLowCurrent(0.25);
            load.SetHighRes(5.9);
            load.SetLowRes(11.9);
            load.SetHighPower(23.6);
            load.SetLowPower(10);
            Assert.Equal(new[] { 30, 1, 20, 0.5, 200, 2, 11.5, 11.9, 2, 0.25, 5.9, 11.9, 23.6, 10 }, new[]
            {
                load.GetMaxVoltage(), load.GetMinVoltage(), load.GetMaxCurrent(), load.GetMinCurrent(),
                load.GetMaxPower(), load.GetMinPower(), load.GetHighVoltage(), load.GetLowVoltage(),
                load.GetHighCurrent(), load.GetLowCurrent(), load.GetHighRes(), load.GetLowRes(),
                load.GetHighPower(), load.GetLowPower(),
            });

            load.SetPresetStatus(true);
            load.SetSenseStatus(SenseStatus.ON);
            Assert.True(load.GetPresetStatus());
            Assert.True(load.GetSenseStatus());
            // Preset and sense are on, yet the input stays off and draws nothing until
            // SetLoadStatus turns it on.
            Assert.Equal(DeviceStatus.OFF, load.GetLoadStatus());
            Assert.Equal(0, load.GetRealCurrent());

            // The bench's 12 V source with 0.1 ohm inside, at the CC HIGH preset of 2 A.
            load.SetLoadMode(LoaderRunMode.CC);
            load.SetLoadLevel(LoaderLevel.HIGH);
            load.SetLoadStatus(DeviceStatus.ON);
            Assert.Equal(DeviceStatus.ON, load.GetLoadStatus());
            Assert.Equal(2, load.GetRealCurrent());
            // 2 A through the 0.1 ohm drops 0.2 V, so the terminals show 11.8 V, and 11.8 × 2 =
            // 23.6 W.
            Assert.Equal(11.8, load.GetRealVoltage());
            Assert.Equal(23.6, load.GetRealPower());
            Assert.Equal(new[] { 11.8, 2 }, load.GetRealVC());

            // Store saves the state with the input on under the pair (1, 2); ReCall gives 1 and
            // brings the ON state back after it was turned off, while a pair never stored gives 0.
            load.Store(1, 2);
            load.SetLoadStatus(DeviceStatus.OFF);
            Assert.Equal(1, load.ReCall(1, 2));
            Assert.Equal(DeviceStatus.ON, load.GetLoadStatus());
            Assert.Equal(0, load.ReCall(3, 4));

            Assert.StartsWith("BENCH STAND-IN LOAD", load.GetName());
            // An unknown command, after which ClearError still reports success.
            load.Write("BOGUS;");
            Assert.True(load.ClearError());
            load.Local();
        }

        [Fact]
        public void ElectronicLoadMapsModesAndLevels()
        {
            using var load = Opened(new LoaderHelper(Port(2)), 2);
            load.Reset();
            // Every run mode must read back as set, so each enum value maps to a command and back.
            foreach (LoaderRunMode mode in Enum.GetValues<LoaderRunMode>())
            {
                load.SetLoadMode(mode);
                Assert.Equal(mode, load.GetLoadMode());
            }
            load.SetLoadLevel(LoaderLevel.LOW);
            Assert.Equal(LoaderLevel.LOW, load.GetLoadLevel());

            // Each mode reads its own preset at the LOW level: CR 5.9 ohm and CV 11.9 V both give 1 A.
            load.SetLowRes(5.9);
            load.SetLowVoltage(11.9);
            load.SetLowCurrent(3);
            load.SetLoadStatus(DeviceStatus.ON);
            load.SetLoadMode(LoaderRunMode.CR);
            // CR: 12 V across 5.9 + 0.1 ohm draws 2 A and leaves 11.8 V. CV holds 11.9 V, so (12 −
            // 11.9) / 0.1 = 1 A. LED draws its 3 A preset, dropping 0.3 V to 11.7 V.
            Assert.Equal(new[] { 11.8, 2 }, load.GetRealVC());
            load.SetLoadMode(LoaderRunMode.CV);
            Assert.Equal(new[] { 11.9, 1 }, load.GetRealVC());
            load.SetLoadMode(LoaderRunMode.LED);
            Assert.Equal(new[] { 11.7, 3 }, load.GetRealVC());
            load.SetLoadLevel(LoaderLevel.HIGH);
            Assert.Equal(LoaderLevel.HIGH, load.GetLoadLevel());
            // No HIGH preset was set since Reset, and the reading of 0 A at the open 12 V shows
            // none remains.
            Assert.Equal(new[] { 12, 0.0 }, load.GetRealVC());
            load.Reset();
        }

        [Fact]
        public void PcmSingleChargesDischargesAndReads()
        {
            using var pcm = Opened(new PcmSingleSerial(Port(3)), 3);
            // The voltage travels as a float both ways, so 3.7f comes back exactly; code 0x01 is
            // one of the three the meter answers.
            Assert.True(pcm.SetBpBnVoltage(3.7f));
            Assert.Equal(3.7f, pcm.GetVoltage(0x01));
            Assert.True(pcm.SetAndCharge(2.5f));
            Assert.Equal(2.5f, pcm.GetChargeCurrent());
            // The discharge reading is 0 while the meter is charging, and CloseChgDsg brings the
            // charge reading back to 0.
            Assert.Equal(0f, pcm.GetDischargeCurrent());
            Assert.True(pcm.CloseChgDsg());
            Assert.Equal(0f, pcm.GetChargeCurrent());
        }

        [Fact]
        public void PcmSingleStopsTheOtherModeBeforeSwitching()
        {
            using var pcm = Opened(new PcmSingleSerial(Port(3)), 3);
            Assert.True(pcm.SetAndCharge(1f));
            // The meter refuses to discharge while charging runs, so success here and the readings
            // after it show the driver stops charging before switching; the switch back to
            // charging works the same way.
            Assert.True(pcm.SetAndDischarge(1.5f));
            Assert.Equal(1.5f, pcm.GetDischargeCurrent());
            Assert.Equal(0f, pcm.GetChargeCurrent());
            Assert.True(pcm.SetAndCharge(0.75f));
            Assert.Equal(0.75f, pcm.GetChargeCurrent());
            Assert.True(pcm.CloseChgDsg());
        }

        [Fact]
        public void PcmMultipleKeepsEachFunctionsValue()
        {
            using var pcm = Opened(new PcmMultipleSerial(Port(4)), 4);
            Assert.True(pcm.OpenVoltageLoop01());
            Assert.True(pcm.SetVoltageLoop01(4.2));
            // Each function keeps its own value: four are written, then read back in a separate
            // pass; values go in as double and come back as float, hence 4.2 against 4.2f.
            Assert.True(pcm.SetHighVoltageValueLoop04(8.4));
            Assert.True(pcm.SetLowChargeCurrent(3));
            Assert.True(pcm.SetHighDischargeCurrent(45));
            Assert.Equal(4.2f, pcm.GetVoltageLoop01());
            Assert.Equal(8.4f, pcm.GetHighVoltageValueLoop04());
            Assert.Equal(3f, pcm.GetLowChargeCurrent());
            Assert.Equal(45f, pcm.GetHighDischargeCurrent());
            Assert.True(pcm.CloseVoltageLoop01());
            Assert.True(pcm.OpenMidCurrentCharge());
            // An unsupported function code is refused, and reading it gives NaN rather than a
            // number.
            Assert.False(pcm.OpenFunction(0x20));
            Assert.True(float.IsNaN(pcm.GetValue(0x20)));
        }

        [Fact]
        public void I2CBoxModesRegistersAndBlocks()
        {
            using var i2c = Opened(new I2CHelper(Port(5)), 5);
            var frames = new List<byte[]>();
            // DataArrived hands each received frame to this list, so its last entry is the raw
            // reply to the latest call.
            i2c.DataArrived += (_, frame) => frames.Add(frame);
            Assert.True(i2c.ConfigApplication());
            Assert.True(i2c.ConfigBootloader());
            Assert.True(i2c.ConfigI2C100K());
            Assert.True(i2c.ConfigI2C400K());
            Assert.True(i2c.ConfigI2CMode());
            Assert.True(i2c.ConfigHDQMode());

            Assert.True(i2c.WriteBytes(0x10, new byte[] { 1, 2, 3 }));
            Assert.Equal(new byte[] { 1, 2, 3 }, i2c.ReadBytes(0x10, 3));
            Assert.True(i2c.WriteWord(0x20, new byte[] { 0x34, 0x12 }));
            Assert.Equal(new byte[] { 0x34, 0x12 }, i2c.ReadWord(0x20));
            // The whole reply to ReadWord(0x20), framing bytes included, carrying the word bytes
            // in the order they were written.
            Assert.Equal(new byte[] { 0xAA, 0x00, 0xAB, 0x00, 0x20, 0x00, 0x02, 0x34, 0x12, 0x55 }, frames.Last());

            byte[] block = Enumerable.Range(0, 32).Select(i => (byte)(i * 7)).ToArray();
            Assert.True(i2c.WriteBlock(new byte[] { 0x41, 0x02 }, block));
            Assert.Equal(block, i2c.ReadBlock(new byte[] { 0x41, 0x02 }));
            // A block address never written reads as 32 zero bytes.
            Assert.Equal(new byte[32], i2c.ReadBlock(new byte[] { 0x41, 0x03 }));

            i2c.SetSlaveAddress(0x20);
            // At another slave address the registers written above are out of reach, and the read
            // gives null.
            Assert.Null(i2c.ReadBytes(0x10, 3));
        }

        [Fact]
        public void SMBusWordsAndBlocksWithPec()
        {
            // Same box on COM5, driven through the SMBus driver; a 10-byte block is written and
            // read back unchanged.
            using var smbus = Opened(new SMBusHelper(Port(5)), 5);
            Assert.True(smbus.WriteBytes(0x08, new byte[] { 1, 2, 3 }));
            Assert.Equal(new byte[] { 1, 2, 3 }, smbus.ReadBytes(0x08, 3));
            Assert.True(smbus.WriteWord(0x09, new byte[] { 0xCD, 0xAB }));
            Assert.Equal(new byte[] { 0xCD, 0xAB }, smbus.ReadWord(0x09));

            byte[] block = { 9, 8, 7, 6, 5, 4, 3, 2, 1, 0 };
            Assert.True(smbus.WriteBlock(new byte[] { 0x00, 0x45 }, block));
            Assert.Equal(block, smbus.ReadBlock(new byte[] { 0x00, 0x45 }));
        }

        [Fact]
        public void IOCardOpensAndClosesLines()
        {
            using var card = Opened(new IOCardHelper(Port(6)), 6);
            string relays = Path.Combine(Bench, "relays");
            // The card never answers, so the test polls the state file the bench rewrites after
            // each accepted command: up to 100 tries 20 ms apart, about two seconds, before the
            // final assert reports the last state seen.
            void WaitFor(string state)
            {
                for (int i = 0; i < 100 && File.ReadAllText(relays) != state; i++)
                {
                    Thread.Sleep(20);
                }
                Assert.Equal(state, File.ReadAllText(relays));
            }

            card.OpenLine(3);
            card.OpenLine(5);
            WaitFor("3 5");
            card.CloseLine(3);
            WaitFor("5");
            card.OpenLine(1);
            // The bench keeps open lines sorted, so opening 1 after 5 still reads "1 5".
            WaitFor("1 5");
            card.CloseLine(1);
            card.CloseLine(5);
            // With every line closed the file is empty.
            WaitFor("");
        }
    }
}
