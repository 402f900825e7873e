/*
 * Provides inclusive range checks for numeric types, byte-array comparisons and four checksums
 * over byte arrays: an MSB-first CRC8 with polynomial 0x07, an inverted additive checksum, CRC16
 * Modbus and a table-driven CRC32. Every checksum method returns a zero result of its own width
 * for null or empty input instead of running its loop. IsAll is the only member with a side
 * effect: it shows an error notice through the statically imported NoticeBoxService.ShowError.
 */
using System;
using System.Linq;
using GallaNix.Service;
using static GallaNix.Service.NoticeBoxService;

namespace GallaNix.Extensions
{
    /// <summary>检查校验扩展</summary>
    public static class CheckExtension
    {
        /// <summary>检查value在 min 至 max 之间</summary>
        public static bool InRange(this double value, double min, double max)
        {
            // Bounds are inclusive, and reversed bounds (min > max) always give false. For
            // example, 5.0.InRange(10, 0) is false. A NaN value or bound also gives false because
            // every comparison with NaN fails.
            return min <= max && value >= min && value <= max;
        }

        /// <summary>检查value在 min 至 max 之间</summary>
        public static bool InRange(this float value, float min, float max)
        {
            return min <= max && value >= min && value <= max;
        }

        /// <summary>检查value在 min 至 max 之间</summary>
        public static bool InRange(this ushort value, ushort min, ushort max)
        {
            // The integer overloads follow the same rule: 3.InRange(3, 3) is true and 3.InRange(4,
            // 2) is false.
            return min <= max && (value >= min && value <= max);
        }

        /// <summary>检查value在 min 至 max 之间</summary>
        public static bool InRange(this short value, short min, short max)
        {
            return min <= max && (value >= min && value <= max);
        }

        /// <summary> 检查value在 min 至 max 之间 </summary>
        public static bool InRange(this uint value, uint min, uint max)
        {
            return min <= max && (value >= min && value <= max);
        }

        /// <summary>  检查value在 min 至 max 之间</summary>
        public static bool InRange(this int value, int min, int max)
        {
            return min <= max && (value >= min && value <= max);
        }

        /// <summary> 检查value在 min 至 max 之间</summary>
        public static bool InRange(this byte value, byte min, byte max)
        {
            return min <= max && (value >= min && value <= max);
        }

        /// <summary> 判断两个byte数组是否相同 </summary>
        public static bool BytesEquals(this byte[] arr1, byte[] arr2)
        {
            // False if either array is null, even when both are null. Otherwise true only when
            // lengths and every element in order match.
            return arr1 != null && arr2 != null && arr1.SequenceEqual(arr2);
        }

        /// <summary> 判断字节是否全部等于一个值 </summary>
        public static bool IsAll(this byte[] bytes, byte b)
        {
            // A null or empty array is reported as an error notice and answered with false, so an
            // empty array is never "all b".
            if (bytes == null || bytes.Length == 0)
            {
                ShowError("输入的字节数组为空或者长度为0！");
                return false;
            }

            return bytes.All(x => x == b);
        }

        #region Crc 校验类
        /// <summary>
        /// 求CRC8  每次与查表法结果相同
        /// </summary>
        /// <param name="bytes">字节数组</param>
        public static byte GetCrc8(this byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
            {
                return 0;
            }

            // CRC8 with initial value 0, polynomial 0x07, no reflection and no final XOR. Worked
            // example: for {0x01}, seven left shifts move the bit to 0x80, and the eighth shift
            // drops it and XORs 0x07, giving 0x07.
            byte checksum = 0x00;
            foreach (byte t in bytes)
            {
                checksum = (byte)(checksum ^ t);

                #region 挨着判断每个bit

                for (int j = 0; j < 8; j++)
                {
                    // The compound shift on a byte is cast back to 8 bits, so the shifted-out top
                    // bit is discarded before the polynomial is applied.
                    if ((checksum & 0x80) == 0) checksum <<= 1;
                    else
                    {
                        checksum <<= 1;
                        checksum ^= 0x07;
                    }
                }
                #endregion one byte
            }
            return checksum;
        }

        /// <summary>CheckSum 校验</summary>
        public static byte GetCheckSum(this byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
            {
                // Empty input returns 0. Running the loop on no bytes would instead end at ~0 =
                // 0xFF.
                return 0;
            }

            byte checkSum = 0x00;
            foreach (byte t in bytes)
            {
                // The sum wraps modulo 256, and the one's complement is taken afterwards. For
                // example, {0x01, 0x02} sums to 0x03 and returns 0xFC.
                checkSum = (byte)(checkSum + t);
            }

            checkSum = (byte)~checkSum;
            return checkSum;
        }

        /// <summary>
        /// CRC16(MODBUS)
        /// 默认返回高--低字节数组  如果需要反转则传入isResultReverse = true
        /// </summary>
        public static byte[] GetCrc16_Modbus(this byte[] data,bool isResultReverse=false)
        {
            if (data == null || data.Length == 0)
            {
                // Empty input returns {0, 0} rather than the 0xFFFF start value.
                return new byte[2];
            }

            // Modbus CRC: start 0xFFFF, LSB-first, reflected polynomial 0xA001 applied whenever
            // the bit shifted out was 1.
            const int crcInit = 0xFFFF;
            int crc = crcInit;
            for (int i = 0; i < data.Length; i++)
            {
                crc = crc ^ data[i];
                for (int j = 0; j < 8; j++)
                {
                    // The low bit is saved before the shift, because it decides whether the
                    // polynomial is XORed in after shifting.
                    int temp = crc & 0x01;
                    crc >>= 1;
                    crc &= 0x7FFF;
                    if (temp == 1)
                    {
                        crc ^= 0xA001;
                    }

                    // Keeps crc within 16 bits after each bit step.
                    crc &= 0xFFFF;
                }
            }         
            // Only the first two bytes of ConvertExtension.ToBytes(crc) are used. isResultReverse
            // swaps those two bytes.
            return isResultReverse ? ConvertExtension.ToBytes(crc).Take(2).Reverse().ToArray() :
                ConvertExtension.ToBytes(crc).Take(2).ToArray();
        }

        /// <summary>CRC32 </summary>
        public static byte[] GetCrc32(this byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return new byte[4];
            }

            // The 256-entry table is rebuilt on every call.
            ulong[] table = GetCRC32Table();
            // Standard reflected CRC-32: start 0xFFFFFFFF, table built from 0xEDB88320, final XOR
            // with 0xFFFFFFFF.
            ulong crc = 0xFFFFFFFF;
            foreach (byte t in data)
            {
                // (crc & 0xFF) ^ t always lies in 0..255, so the index stays inside the table.
                crc = (crc >> 8) ^ table[(crc & 0xFF) ^ t];
            }

            crc = crc ^ 0xFFFFFFFF;
            byte[] tmp = new byte[4];
            // The result is little-endian: tmp[0] holds the lowest 8 bits and tmp[3] the highest.
            tmp[0] = Convert.ToByte(crc & 0x000000FF);
            tmp[1] = Convert.ToByte((crc >> 8) & 0x000000FF);
            tmp[2] = Convert.ToByte((crc >> 16) & 0x000000FF);
            tmp[3] = Convert.ToByte((crc >> 24) & 0x000000FF);
            return tmp;
        }
        /// <summary>
        /// Each entry is the CRC-32 remainder of its index byte, found by eight reflected shift/XOR
        /// steps.
        /// </summary>
        private static ulong[] GetCRC32Table()
        {
            ulong[] arr = new ulong[256];
            for (int i = 0; i < 256; i++)
            {
                ulong c = (ulong)i;
                for (int j = 8; j > 0; j--)
                {
                    // An odd value means the low bit is set, so the polynomial is XORed in after
                    // the shift.
                    if (c % 2 == 1)
                    {
                        c = (c >> 1) ^ 0xEDB88320;
                    }
                    else
                    {
                        c >>= 1;
                    }
                }
                arr[i] = c;
            }
            return arr;
        }
        #endregion
    }
}
