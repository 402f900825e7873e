// Stand-in for the single-port PCM meter that PcmSingleSerial drives: frames 0xf0, length,
// command, ..., 0x0d. 0x31 sets the BP-BN voltage (float in bytes 4 to 7) and 0x32 reads it for
// codes 1 to 3; 0x33 and 0x35 start charging and discharging at a current (float in bytes 8 to
// 11), which is refused while the other mode runs; 0x10 with operation 0x07 stops either; 0x34
// and 0x36 read the charge and discharge current, 0 when not in that mode. Floats travel most
// significant byte first. Replies: 6 bytes with byte 4 = 1 when accepted, or 10 bytes with the
// value in bytes 5 to 8.
namespace Bench
{
    public sealed class PcmSingleMeter : Instrument
    {
        private const int Idle = 0, Charging = 1, Discharging = 2;

        private float voltage;
        private float current;
        private int mode = Idle;

        protected override void Handle()
        {
            foreach (byte[] frame in TakeFrames(0xf0))
            {
                switch (frame[2])
                {
                    case 0x10:
                        bool stop = frame[3] == 0x07;
                        if (stop)
                        {
                            mode = Idle;
                            current = 0;
                        }
                        Acknowledge(frame, stop);
                        break;
                    case 0x31 when frame.Length >= 8:
                        voltage = FloatAt(frame, 4);
                        Acknowledge(frame, true);
                        break;
                    case 0x32 when frame[4] >= 1 && frame[4] <= 3:
                        Value(frame, voltage);
                        break;
                    case 0x33 when frame.Length >= 12:
                    case 0x35 when frame.Length >= 12:
                        int wanted = frame[2] == 0x33 ? Charging : Discharging;
                        bool free = mode == Idle || mode == wanted;
                        if (free)
                        {
                            mode = wanted;
                            current = FloatAt(frame, 8);
                        }
                        Acknowledge(frame, free);
                        break;
                    case 0x34:
                        Value(frame, mode == Charging ? current : 0);
                        break;
                    case 0x36:
                        Value(frame, mode == Discharging ? current : 0);
                        break;
                    default:
                        Acknowledge(frame, false);
                        break;
                }
            }
        }

        private void Acknowledge(byte[] frame, bool accepted) =>
            Reply(new byte[] { 0xf0, 0x06, frame[2], frame[3], (byte)(accepted ? 1 : 0), 0x0d });

        private void Value(byte[] frame, float value)
        {
            byte[] bytes = FloatBytes(value);
            Reply(new byte[] { 0xf0, 0x0a, frame[2], frame[3], 0x01, bytes[0], bytes[1], bytes[2], bytes[3], 0x0d });
        }
    }
}
