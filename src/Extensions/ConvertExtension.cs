/*
 * Extension helpers for moving between bytes and other forms: hex text, encoded strings, primitive
 * numbers, bit arrays and single bits. Number conversions use BitConverter and so follow the
 * machine's byte order; BytesReverse, SwitchBytes and the isReverse flags are there to change the
 * order. Converters that validate input mostly signal bad input by returning null or 0. Some also
 * log through LogFatal or show a message through NoticeBoxService, and NumberToBytes rethrows. The
 * bit helpers number bits from the least significant bit of the first byte, as BitArray does.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text;
using GallaNix.Service;

namespace GallaNix.Extensions;

public static class ConvertExtension
{
    /// <summary>
    /// 对于长度为偶数且至少是2的数组，交换相邻位置的两个元素，否则返回null
    /// </summary>
    public static byte[]? SwitchBytes(this byte[]? data)
    {
        // Example: {1,2,3,4} becomes {2,1,4,3}; a new array is built and the input stays
        // untouched.
        if (data is not {Length: >= 2} || data.Length % 2 != 0)
        {
            return null;
        }
        
        byte[] dataTemp = new byte[data.Length];
        for (int i = 0; i < data.Length; i += 2)
        {
            dataTemp[i] = data[i + 1];
            dataTemp[i + 1] = data[i];
        }

        return dataTemp;
    }
    
    /// <summary>
    /// 字节反转
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static byte[]? BytesReverse(this byte[]? data)
    {
        if (data != null)
        {
            // Reverse builds a new array, so the caller's array is not changed; null passes
            // through as null.
            data = data.Reverse().ToArray();
        }

        return data;
    }
    
    /// <summary>
    /// 字符串转成16进制字符byte
    /// </summary>
    /// <param name="str"></param>
    public static byte HexToByte(this string str)
    {
        // Spaces, line breaks and every "0x" are removed first, so "0x1F" parses as 31. Text that
        // is not hex or exceeds FF yields 0, the same as a real zero byte.
        str = str.Replace(" ", "").Replace("\r", "").Replace("\n", "").Replace("0x", "");
        if (string.IsNullOrEmpty(str))
        {
            return 0;
        }

        try
        {
            return Convert.ToByte(str, 16);
        }
        catch (Exception)
        {
            return 0;
        }
    }
    
    /// <summary>
    /// 字节转16进制字符串
    /// </summary>
    /// <param name="data"></param>
    public static string ByteToHex(this byte data)
    {
        // Always two upper-case digits; for example, 10 gives "0A".
        return Convert.ToString(data, 16).PadLeft(2, '0').ToUpper();
    }

    /// <summary>
    /// Gives exactly the same result as ByteToHex.
    /// </summary>
    public static string ToHex(this byte data)
    {
        return Convert.ToString(data, 16).PadLeft(2, '0').ToUpper();
    }

    /// <summary>
    /// 16进制字符串转成字节数组
    /// </summary>
    /// <param name="str"></param>
    public static byte[]? HexToBytes(this string str, bool isReverse = false)
    {
        str = str.Replace(" ", "").Replace("\r", "").Replace("\n", "");
        if (string.IsNullOrEmpty(str))
        {
            return null;
        }

        try
        {
            // Every two characters make one byte; with an odd count the last character is ignored,
            // so "ABC" gives {0xAB}.
            byte[] bArray = new byte[str.Length / 2];
            for (int n = 0; n < bArray.Length; n++)
            {
                bArray[n] = Convert.ToByte(str.Substring(2 * n, 2), 16);
            }

            // Reversal happens after parsing, so "0102" with isReverse gives {0x02, 0x01}.
            if (isReverse)
            {
                bArray = bArray.Reverse().ToArray();
            }

            return bArray;
        }
        catch (Exception ex)
        {
            // Invalid hex digits end up here: the error is logged and null is returned.
            ex.LogFatal();
            return null;
        }
    }
    
    /// <summary>
    /// 字符串转字节数组
    /// </summary>
    /// <param name="str">要转换的字符串</param>
    public static byte[]? StrToBytes(this string str, Encoding? encoding = null)
    {
        if (string.IsNullOrEmpty(str))
        {
            return null;
        }

        try
        {
            // When no encoding is given, UTF-8 is used.
            return encoding == null ? Encoding.UTF8.GetBytes(str) : encoding.GetBytes(str);
        }
        catch (Exception ex)
        {
            ex.LogFatal();
            return null;
        }
    }

    /// <summary>
    /// 字节数组转16进制文本
    /// </summary>
    /// <param name="data"></param>
    /// <param name="isWithSpace"></param>
    /// <param name="pre"></param>
    /// <param name="isReverse">是否反转</param>
    public static string? ToHex(this byte[]? data, bool isWithSpace = false, string? pre = null, bool isReverse = false)
    {
        if (data == null || data.Length < 1)
        {
            return null;
        }

        try
        {
            if (isReverse)
            {
                data = data.Reverse().ToArray();
            }

            var sb = new StringBuilder(data.Length * 2);
            if (isWithSpace)
            {
                foreach (var b in data)
                {
                    // Each byte becomes a space plus two digits, and the Trim below removes the
                    // leading space, so {0x0A,0xFF} gives "0A FF".
                    sb.Append(Convert.ToString(b, 16).PadLeft(2, '0').PadLeft(3, ' '));
                }
            }
            else
            {
                foreach (var b in data)
                {
                    sb.Append(Convert.ToString(b, 16).PadLeft(2, '0'));
                }
            }

            // Upper-casing happens before the prefix is added, so pre keeps its own case; a null
            // pre adds nothing.
            return pre + sb.ToString().ToUpper().Trim();
        }
        catch (Exception ex)
        {
            ex.LogFatal();
            return null;
        }
    }

    /// <summary>
    /// 字节数组转文本
    /// </summary>
    /// <param name="data"></param>
    /// <param name="encoding"></param>
    public static string? ToStr(this byte[]? data, Encoding? encoding = null)
    {
        if (data == null || data.Length < 1)
        {
            return null;
        }

        try
        {
            return encoding == null ? Encoding.UTF8.GetString(data) : encoding.GetString(data);
        }
        catch (Exception ex)
        {
            ex.LogFatal();
            return null;
        }
    }

    /// <summary>
    /// int转byte
    /// </summary>
    public static byte[]? ToBytes(this int value)
    {
        return BitConverter.GetBytes(value);
    }

    /// <summary>
    /// 字节数组转成int
    /// </summary>
    /// <param name="bytes">需要转成int的字节数组</param>
    public static int ToInt(this byte[]? bytes)
    {
        if (bytes == null || bytes.Length < 4)
        {
            // Null or too-short input is shown to the user as an error and yields 0.
            NoticeBoxService.ShowError("字节数组转化为Int失败，原因：字节数组为空或者长度小于4");
            return 0;
        }

        // Only the first four bytes are read; any extra bytes are ignored.
        return BitConverter.ToInt32(bytes, 0);
    }

    /// <summary>
    /// 字节数组转成int
    /// </summary>
    /// <param name="bytes">需要转成int的字节数组</param>
    /// <param name="index">字节数组从哪里开始转化为int</param>
    public static int ToInt(this byte[]? bytes, int index)
    {
        // Four bytes must fit starting at index: with 6 bytes, index 2 reads bytes 2 to 5, while
        // index 3 returns 0.
        if (bytes is not {Length: >= 4} || index < 0 || index + 4 > bytes.Length)
        {
            return 0;
        }

        byte[] dstBytes = new byte[4];
        Array.Copy(bytes, index, dstBytes, 0, 4);
        return BitConverter.ToInt32(dstBytes, 0);
    }

    /// <summary>
    /// uint转byte
    /// </summary>
    public static byte[]? ToBytes(this uint value)
    {
        return BitConverter.GetBytes(value);
    }

    /// <summary>
    /// 字节数组转成uint
    /// </summary>
    /// <param name="bytes">需要转成uint的字节数组</param>
    /// <returns>转成的uint</returns>
    public static uint ToUint(this byte[]? bytes)
    {
        if (bytes == null || bytes.Length < 4)
        {
            NoticeBoxService.ShowError("字节数组转化为Uint失败，原因：字节数组为空或者长度小于4");
            return 0;
        }

        return BitConverter.ToUInt32(bytes, 0);
    }

    /// <summary>
    /// 字节数组转成uint
    /// </summary>
    /// <param name="bytes">需要转成uint的字节数组</param>
    /// <param name="index">字节数组从哪里开始转化为uint</param>
    public static uint ToUint(this byte[]? bytes, int index)
    {
        if (bytes is not {Length: >= 4} || index < 0 || index + 4 > bytes.Length)
        {
            return 0;
        }

        byte[] dstBytes = new byte[4];
        Array.Copy(bytes, index, dstBytes, 0, 4);
        return BitConverter.ToUInt32(dstBytes, 0);
    }

    /// <summary>
    /// short转byte
    /// </summary>
    public static byte[]? ShortToBytes(this short value)
    {
        return BitConverter.GetBytes(value);
    }

    /// <summary>
    /// 字节数组转成short
    /// </summary>
    /// <param name="bytes">需要转成short的字节数组</param>
    /// <returns>转成的short</returns>
    public static short ToShort(this byte[]? bytes)
    {
        if (bytes == null || bytes.Length < 2)
        {
            NoticeBoxService.ShowError("字节数组转化为Short失败，原因：字节数组为空或者长度小于2");
            return 0;
        }

        return BitConverter.ToInt16(bytes, 0);
    }

    /// <summary>
    /// 字节数组转成int16
    /// </summary>
    /// <param name="bytes">需要转成int16的字节数组</param>
    /// <param name="index">字节数组从哪里开始转化为int16</param>
    public static short ToShort(this byte[]? bytes, int index)
    {
        // Same bounds rule as the indexed ToInt, with a width of two bytes.
        if (bytes is not {Length: >= 2} || index < 0 || index + 2 > bytes.Length)
        {
            return 0;
        }

        byte[] dstBytes = new byte[2];
        Array.Copy(bytes, index, dstBytes, 0, 2);
        return BitConverter.ToInt16(dstBytes, 0);
    }

    /// <summary>
    /// ushort转byte
    /// </summary>
    public static byte[]? ToBytes(this ushort value)
    {
        return BitConverter.GetBytes(value);
    }

    /// <summary>
    /// 字节数组转成ushort
    /// </summary>
    /// <param name="bytes">需要转成ushort的字节数组</param>
    /// <returns>转成的ushort</returns>
    public static ushort ToUshort(this byte[]? bytes)
    {
        if (bytes == null || bytes.Length < 2)
        {
            NoticeBoxService.ShowError("字节数组转化为Ushort失败，原因：字节数组为空或者长度小于2");
            return 0;
        }

        return BitConverter.ToUInt16(bytes, 0);
    }

    /// <summary>
    /// 字节数组转成ushort
    /// </summary>
    /// <param name="bytes">需要转成ushort的字节数组</param>
    /// <param name="index">字节数组从哪里开始转化为uint16</param>
    public static ushort ToUshort(this byte[]? bytes, int index)
    {
        if (bytes is not {Length: >= 2} || index < 0 || index + 2 > bytes.Length)
        {
            return 0;
        }

        byte[] dstBytes = new byte[2];
        Array.Copy(bytes, index, dstBytes, 0, 2);
        return BitConverter.ToUInt16(dstBytes, 0);
    }

    /// <summary>
    /// float转byte
    /// </summary>
    public static byte[]? ToBytes(this float value)
    {
        return BitConverter.GetBytes(value);
    }

    /// <summary>
    /// 字节数组转成float
    /// </summary>
    /// <param name="bytes">需要转成float的字节数组</param>
    public static float ToFloat(this byte[]? bytes)
    {
        // Unlike ToInt, a short or null array gives 0 silently, with no message.
        if (bytes == null || bytes.Length < 4)
        {
            return 0;
        }

        return BitConverter.ToSingle(bytes, 0);
    }

    /// <summary>
    /// 字节数组转成float
    /// </summary>
    /// <param name="bytes">需要转成float的字节数组</param>
    /// <param name="index">字节数组从哪里开始转化为float</param>
    public static float ToFloat(this byte[]? bytes, int index)
    {
        if (bytes is not {Length: >= 4} || index < 0 || index + 4 > bytes.Length)
        {
            return 0;
        }

        byte[] dstBytes = new byte[4];
        Array.Copy(bytes, index, dstBytes, 0, 4);
        return BitConverter.ToSingle(dstBytes, 0);
    }
    
    /// <summary>
    /// 将任意数值转化为字节数组
    /// </summary>
    /// <param name="value">任意数字实例</param>
    /// <returns>数值转byte[]</returns>
    public static byte[]? NumberToBytes(this object? value)
    {
        if (value == null)
        {
            return null;
        }

        try
        {
            // Every number goes through double, so the result is always eight bytes; an int 1
            // yields the bytes of 1.0, not the four bytes of the int.
            return BitConverter.GetBytes(Convert.ToDouble(value));
        }
        catch (Exception ex)
        {
            ex.LogFatal();
            throw new Exception($"捕获异常{ex.Message},详情请看日志！");
        }
    }

    /// <summary>
    /// double转字节数组
    /// </summary>
    public static byte[]? ToBytes(this double value)
    {
        return BitConverter.GetBytes(value);
    }

    /// <summary>
    /// 字节数组转成double
    /// </summary>
    /// <param name="bytes">需要转成double的字节数组</param>
    public static double ToDouble(this byte[]? bytes)
    {
        // Fewer than eight bytes gives 0 without any message.
        if (bytes == null || bytes.Length < 8)
        {
            return 0;
        }

        return BitConverter.ToDouble(bytes, 0);
    }

    /// <summary>
    /// 字节数组转成double
    /// </summary>
    /// <param name="bytes">需要转成double的字节数组</param>
    /// <param name="index">字节数组从哪里开始转化为double</param>
    public static double ToDouble(this byte[]? bytes, int index)
    {
        // Eight bytes must fit starting at index; otherwise the method returns 0.
        if (bytes is {Length: >= 8} && index >= 0 && index + 8 <= bytes.Length)
        {
            byte[] dstBytes = new byte[8];
            Array.Copy(bytes, index, dstBytes, 0, 8);
            return BitConverter.ToDouble(dstBytes, 0);
        }

        return 0;
    }

    /// <summary>
    /// long转字节数组
    /// </summary>
    public static byte[]? ToBytes(this long value)
    {
        return BitConverter.GetBytes(value);
    }

    /// <summary>
    /// 字节数组转成long
    /// </summary>
    /// <param name="bytes">需要转成long的字节数组</param>
    public static long ToLong(this byte[]? bytes)
    {
        if (bytes == null || bytes.Length < 8)
        {
            return 0;
        }

        return BitConverter.ToInt64(bytes, 0);
    }

    /// <summary>
    /// bitarray转byte[]
    /// </summary>
    public static byte[]? ToBytes(this BitArray? value)
    {
        if (value == null || value.Length == 0)
        {
            return null;
        }

        // Rounds the bit count up to whole bytes: 10 bits give 1 + 1 = 2 bytes, and 16 bits give
        // 2.
        int byteCount = value.Length / 8;
        int remainder = value.Length % 8 == 0 ? 0 : 1;
        byte[] bytes = new byte[byteCount + remainder];

        // CopyTo puts bit 0 into the lowest bit of byte 0; unused high bits of the last byte stay
        // 0.
        value.CopyTo(bytes, 0);

        return bytes;
    }

    /// <summary>
    /// byte[]转bitarray
    /// </summary>
    public static BitArray? ToBitArray(this byte[]? bytes)
    {
        if (bytes == null || bytes.Length == 0)
        {
            return null;
        }

        // The BitArray gets 8 bits per byte, with bit 0 being the lowest bit of bytes[0].
        return new BitArray(bytes);
    }

    /// <summary>
    /// bitarray转byte
    /// </summary>
    public static byte ToByte(this BitArray? value)
    {
        if (value == null || value.Length == 0)
        {
            return 0;
        }

        int byteCount = value.Length / 8;
        int remainder = value.Length % 8 == 0 ? 0 : 1;
        byte[] bytes = new byte[byteCount + remainder];

        value.CopyTo(bytes, 0);

        // Only the first byte is returned, so bits beyond the eighth are dropped.
        return bytes[0];
    }

    /// <summary>
    /// byte转bitarray
    /// </summary>
    public static BitArray ToBitArray(this byte data)
    {
        return new BitArray(new[] {data});
    }

    /// <summary>
    /// 获取若干个bit的数据
    /// </summary>
    /// <param name="oriData">原始数据</param>
    /// <param name="index">从第几位开始</param>
    /// <param name="bitCount">要获取位数</param>
    public static byte[]? GetBits(this byte[]? oriData, byte index, byte bitCount)
    {
        // The range check counts bits: for a 2-byte array, index + bitCount may be at most 16.
        if (oriData == null || index + bitCount > oriData.Length * 8)
        {
            return null;
        }

        BitArray oriArray = oriData.ToBitArray()!;
        BitArray retArray = new BitArray(bitCount);

        // Example: {0b10110100} with index 2 and bitCount 3 reads bits 2, 3 and 4 as 1, 0, 1 and
        // returns {5}. A bitCount of 0 leaves an empty BitArray, for which ToBytes returns null.
        for (byte i = 0; i < bitCount; i++)
        {
            retArray[i] = oriArray[index + i];
        }

        return retArray.ToBytes();
    }

    /// <summary>
    /// 设置原始数据的若干位为data
    /// </summary>
    /// <param name="oriData">原始数据</param>
    /// <param name="index">从第几位开始</param>
    /// <param name="bitCount">要设置位数</param>
    /// <param name="data">想要设置的位数据</param>
    public static byte[]? SetBits(this byte[]? oriData, byte index, byte bitCount, byte[]? data)
    {
        if (oriData == null)
        {
            return null;
        }

        // An invalid range, or too few bits in data, returns the input array itself, unchanged.
        if (data == null || index + bitCount > oriData.Length * 8 || bitCount > data.Length * 8)
        {
            return oriData;
        }

        // Bits are taken from the start of data, lowest bit first. The BitArray copies the bytes,
        // so the result is a new array and oriData is not modified.
        BitArray dataArray = data.ToBitArray()!;
        BitArray oriArray = oriData.ToBitArray()!;

        for (byte i = 0; i < bitCount; i++)
        {
            oriArray[index + i] = dataArray[i];
        }

        return oriArray.ToBytes();
    }

    /// <summary>
    /// 获取若干个bit的数据
    /// </summary>
    /// <param name="oriData">原始数据</param>
    /// <param name="index">从第几位开始</param>
    /// <param name="bitCount">要获取位数</param>
    public static byte GetBits(this byte oriData, byte index, byte bitCount)
    {
        // Same bit numbering as the array version; zero width or a range past bit 7 gives 0.
        if (bitCount == 0 || index + bitCount > 8)
        {
            return 0;
        }

        BitArray oriArray = oriData.ToBitArray();
        BitArray retArray = new BitArray(bitCount);

        for (byte i = 0; i < bitCount; i++)
        {
            retArray[i] = oriArray[index + i];
        }

        // Example: 0xB4 with index 4 and bitCount 4 reads bits 1, 1, 0, 1 and returns 0x0B.
        return retArray.ToByte();
    }

    /// <summary>
    /// 设置原始数据的若干位为data
    /// </summary>
    /// <param name="oriData">原始数据</param>
    /// <param name="index">从第几位开始</param>
    /// <param name="bitCount">要设置位数</param>
    /// <param name="data">想要设置的位数据</param>
    public static byte SetBits(this byte oriData, byte index, byte bitCount, byte data)
    {
        if (bitCount == 0 || index + bitCount > 8)
        {
            return oriData;
        }

        // Example: oriData 0x00, index 4, bitCount 2 and data 0x03 copy data bits 0 and 1 into
        // bits 4 and 5, giving 0x30.
        BitArray dataArray = data.ToBitArray();
        BitArray oriArray = oriData.ToBitArray();

        for (byte i = 0; i < bitCount; i++)
        {
            oriArray[index + i] = dataArray[i];
        }

        return oriArray.ToByte();
    }

    /// <summary>
    /// 设置bytes中某一位是否为高，默认设置为高
    /// </summary>
    /// <param name="source"></param>
    /// <param name="byteIndex"></param>
    /// <param name="bitIndex"></param>
    /// <param name="isHigh"></param>
    /// <returns></returns>
    public static void SetBitHigh(this byte[]? source, byte byteIndex, byte bitIndex, bool isHigh = true)
    {
        // Changes the caller's array in place; out-of-range indexes leave it untouched and raise
        // no error.
        if (source == null || source.Length <= byteIndex || bitIndex > 7)
        {
            return;
        }

        var b = source[byteIndex];
        if (isHigh)
        {
            // Example: 0x01 with bitIndex 3 set high becomes 0x09, while clearing bit 0 instead
            // gives 0x00.
            b |= (byte) (1 << bitIndex);
        }
        else
        {
            b &= (byte) ~(1 << bitIndex);
        }

        source[byteIndex] = b;
    }

    /// <summary>
    /// 判断指定的位是否为高
    /// </summary>
    /// <param name="source"></param>
    /// <param name="byteIndex"></param>
    /// <param name="bitIndex"></param>
    /// <returns></returns>
    public static bool BitHigh(this byte[]? source, byte byteIndex, byte bitIndex)
    {
        if (source == null || source.Length <= byteIndex || bitIndex > 7)
        {
            return false;
        }

        // Out-of-range indexes read as false.
        return (source[byteIndex] & (1 << bitIndex)) != 0;
    }

    /// <summary>
    /// 设置位byte中某一位是否为高，默认设置为高
    /// </summary>
    /// <param name="data"></param>
    /// <param name="i"></param>
    /// <param name="isHigh"></param>
    /// <returns></returns>
    public static byte SetBitHigh(this byte data, byte i, bool isHigh = true)
    {
        if (i > 7)
        {
            return data;
        }

        // The assignment changes only the local copy, and the value comes back only through the
        // return, so callers must use the result.
        return isHigh ? data |= (byte) (1 << i) : data &= (byte) ~(1 << i);
    }

    /// <summary>
    /// 判断指定的位是否为高
    /// </summary>
    /// <param name="data"></param>
    /// <param name="i"></param>
    /// <returns></returns>
    public static bool BitHigh(this byte data, byte i)
    {
        // Bit numbers above 7 read as false.
        return i <= 7 && (data & (1 << i)) != 0;
    }

    /// <summary>
    /// 字符串数据标准化
    /// </summary>
    public static double DataStandardize(this string str, int roundNum = 3)
    {
        if (string.IsNullOrEmpty(str))
        {
            return 0;
        }

        try
        {
            // Whitespace is stripped before parsing; any parse failure below returns 0.
            str = str.Replace("\r", "").Replace("\n", "")
                .Replace(" ", "");
            if (string.IsNullOrEmpty(str))
            {
                return 0;
            }

            double d;
            if (str.Contains('E'))
            {
                string[] arr = str.Split('E');
                double mantissa = Convert.ToDouble(arr[0], CultureInfo.InvariantCulture);
                // The exponent must be a whole number; "1E2.5" fails here and yields 0.
                double exponent = Convert.ToInt32(arr[1], CultureInfo.InvariantCulture);
                d = Math.Pow(10, exponent) * mantissa;
            }
            else
            {
                d = Convert.ToDouble(str, CultureInfo.InvariantCulture);
            }

            // Rounds to roundNum decimals using Math.Round's default midpoint-to-even rule;
            // 1500.12345 with the default of 3 gives 1500.123.
            return Math.Round(d, roundNum);
        }
        catch (Exception)
        {
            return 0;
        }
    }
}
