// Stand-in for the dual-port PCM meter that PcmMultipleSerial drives: frames 0xdb, length,
// function code (0x01 to 0x0e), operation (0 close, 1 open, 2 write, 3 read), ..., 0x0d. It keeps
// each function's open state and value: a write stores the float in bytes 4 to 7 and a read
// returns it. Floats travel most significant byte first. Replies: 6 bytes with byte 4 = 1 when
// accepted, or 10 bytes with the value in bytes 5 to 8; an unknown function or operation is
// refused with a 6-byte reply.
namespace Bench
{
    public sealed class PcmDualMeter : Instrument
    {
        private readonly bool[] open = new bool[0x0f];
        private readonly float[] values = new float[0x0f];

        protected override void Handle()
        {
            foreach (byte[] frame in TakeFrames(0xdb))
            {
                byte function = frame[2];
                byte operation = frame[3];
                bool known = function >= 0x01 && function <= 0x0e;
                if (known && operation == 0x03)
                {
                    byte[] bytes = FloatBytes(values[function]);
                    Reply(new byte[] { 0xdb, 0x0a, function, operation, 0x01, bytes[0], bytes[1], bytes[2], bytes[3], 0x0d });
                    continue;
                }

                bool accepted = known && (operation <= 0x01 || (operation == 0x02 && frame.Length >= 9));
                if (accepted && operation == 0x02)
                {
                    values[function] = FloatAt(frame, 4);
                }
                else if (accepted)
                {
                    open[function] = operation == 0x01;
                }
                Reply(new byte[] { 0xdb, 0x06, function, operation, (byte)(accepted ? 1 : 0), 0x0d });
            }
        }
    }
}
