/*
 * Switches numbered lines on an IO card by sending 8-byte commands over the serial port. Each
 * command copies the open or close template, puts the line number in byte 6, and recomputes the
 * last byte as the sum of the others.
 */
namespace GallaNix.Device
{
    public class IOCardHelper : ComBase
    {
        /// <summary>
        /// Byte 2 selects open (0x12) or close (0x11); AppendCheckSum overwrites the stored last
        /// byte.
        /// </summary>
        private readonly byte[] openBase = { 0x33, 0x01, 0x12, 0x00, 0x00, 0x00, 0x01, 0x47 };
        private readonly byte[] closeBase = { 0x33, 0x01, 0x11, 0x00, 0x00, 0x00, 0x01, 0x46 };
        public IOCardHelper(string portName) : base(portName)
        {
        }

        public void OpenLine(byte lineNo)
        {
            // Works on a copy of the template, so concurrent calls cannot mix line numbers.
            var cmd = (byte[])this.openBase.Clone();
            cmd[6] = lineNo;
            cmd = AppendCheckSum(cmd);
            this.Write(cmd);
        }

        public void CloseLine(byte lineNo)
        {
            var cmd = (byte[])this.closeBase.Clone();
            cmd[6] = lineNo;
            cmd = AppendCheckSum(cmd);
            this.Write(cmd);
        }

        private static byte[] AppendCheckSum(byte[] data)
        {
            if (data == null || data.Length < 2) return null;
            var length = data.Length;
            byte sum = 0;
            for (var i = 0; i < length - 1; i++)
            {
                sum += data[i];
            }

            var resultData = new byte[length];
            System.Array.Copy(data, 0, resultData, 0, length - 1);
            resultData[length - 1] = sum;
            return resultData;
        }

    }
}
