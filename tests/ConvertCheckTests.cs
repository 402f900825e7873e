/*
 * Pins the extension methods in GallaNix.Extensions to fixed expected results: hex and number
 * conversions, bit access on bytes and byte arrays, range and equality checks, and the checksum
 * and CRC routines. Each fact builds its input inline and compares whole results, so a change in
 * byte order, bit numbering or out-of-range handling shows up as a mismatch.
 */
using System.Text;
using GallaNix.Extensions;
using Xunit;

namespace GallaNix.Tests
{
    public class ConvertCheckTests
    {
        /// <summary>
        /// Shared input for the check routines: the nine ASCII digits, so each expected checksum
        /// below is a fixed value for these bytes.
        /// </summary>
        private static readonly byte[] Check = Encoding.ASCII.GetBytes("123456789");

        [Fact]
        public void ConvertsHexNumbersBitsAndReplies()
        {
            byte[] bytes = "0A 1b ff".HexToBytes();
            Assert.Equal(new byte[] { 0x0A, 0x1B, 0xFF }, bytes);
            Assert.Equal("0A 1B FF", bytes.ToHex(true));
            // isReverse emits the bytes last first and pre goes once in front: 0A 1B FF becomes
            // 0xFF1B0A.
            Assert.Equal("0xFF1B0A", bytes.ToHex(pre: "0x", isReverse: true));
            Assert.Equal(0x1B, "0x1b".HexToByte());
            Assert.Equal(Encoding.UTF8.GetBytes("a b\r\n"), "a b\r\n".StrToBytes());
            Assert.Equal("0F", ((byte)15).ToHex());

            Assert.Equal(-5, (-5).ToBytes().ToInt());
            Assert.Equal(1.5f, 1.5f.ToBytes().ToFloat());
            Assert.Equal(2.25, 2.25.ToBytes().ToDouble());
            // ToUshort(1) reads from index 1 with the low byte first: 0xCD then 0xAB give 0xABCD.
            Assert.Equal((ushort)0xABCD, new byte[] { 0, 0xCD, 0xAB }.ToUshort(1));
            // Three bytes are too few for an int, so ToInt gives 0 instead of throwing.
            Assert.Equal(0, new byte[] { 1, 2, 3 }.ToInt(0));

            Assert.Equal(new byte[] { 2, 1, 4, 3 }, new byte[] { 1, 2, 3, 4 }.SwitchBytes());
            Assert.Null(new byte[] { 1, 2, 3 }.SwitchBytes());
            Assert.Equal(new byte[] { 3, 2, 1 }, new byte[] { 1, 2, 3 }.BytesReverse());

            Assert.Equal(12.345, "1.2345E+1\r\n".DataStandardize());
            // 0.0012345 comes back as 0.001, so the result is rounded to three decimals;
            // unparsable text gives 0.
            Assert.Equal(0.001, "1.2345E-3".DataStandardize());
            Assert.Equal(0, "garbage".DataStandardize());
        }

        [Fact]
        public void BitsStayInsideTheirRange()
        {
            // GetBits(start, count) counts from bit 0 at the low end: bits 2 to 4 of 1011_0100 are
            // 101. A range past bit 7 gives 0, and SetBits leaves the byte as it was.
            Assert.Equal(0b101, ((byte)0b1011_0100).GetBits(2, 3));
            Assert.Equal(0, ((byte)0xFF).GetBits(6, 3));
            Assert.Equal(0b1011_1100, ((byte)0b1010_0000).SetBits(2, 4, 0b1111));
            Assert.Equal(0x12, ((byte)0x12).SetBits(7, 2, 0xFF));

            // On arrays bit 0 is the low bit of element 0, so bits 4 to 11 of F0 00 are the first
            // byte's high nibble, 0x0F; ranges past the end give null from GetBits and the same
            // array back from SetBits.
            Assert.Equal(new byte[] { 0x0F }, new byte[] { 0xF0, 0x00 }.GetBits(4, 8));
            Assert.Null(new byte[] { 0xFF }.GetBits(4, 5));
            Assert.Equal(new byte[] { 0x00, 0x01 }, new byte[] { 0, 0 }.SetBits(8, 1, new byte[] { 1 }));
            var unchanged = new byte[] { 7 };
            Assert.Same(unchanged, unchanged.SetBits(4, 5, new byte[] { 0xFF }));

            var data = new byte[2];
            data.SetBitHigh(1, 7);
            data.SetBitHigh(1, 8);
            Assert.Equal(new byte[] { 0, 0x80 }, data);
            Assert.True(data.BitHigh(1, 7));
            Assert.False(data.BitHigh(2, 0));
            data.SetBitHigh(1, 7, false);
            Assert.Equal(0, data[1]);
            Assert.Equal(0x09, ((byte)0x01).SetBitHigh(3));
            Assert.Equal(0x01, ((byte)0x01).SetBitHigh(8));
            Assert.False(((byte)0xFF).BitHigh(8));
        }

        [Fact]
        public void ChecksMatchStandardValues()
        {
            // InRange includes its bounds and does not swap reversed ones, so (6, 5) holds
            // nothing.
            Assert.True(5.0.InRange(5, 6));
            Assert.False(5.InRange(6, 5));
            Assert.False(((byte)7).InRange(1, 6));
            Assert.True(new byte[] { 3, 3 }.IsAll(3));
            Assert.False(new byte[] { 3, 4 }.IsAll(3));
            Assert.True(new byte[] { 1, 2 }.BytesEquals(new byte[] { 1, 2 }));
            Assert.False(new byte[] { 1 }.BytesEquals(null));

            Assert.Equal(0xF4, Check.GetCrc8());
            Assert.Equal(0x22, Check.GetCheckSum());
            Assert.Equal(new byte[] { 0x37, 0x4B }, Check.GetCrc16_Modbus());
            Assert.Equal(new byte[] { 0x4B, 0x37 }, Check.GetCrc16_Modbus(true));
            Assert.Equal(new byte[] { 0x26, 0x39, 0xF4, 0xCB }, Check.GetCrc32());
            Assert.Equal(new byte[4], new byte[0].GetCrc32());
        }
    }
}
