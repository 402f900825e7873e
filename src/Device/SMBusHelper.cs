/*
 * Reads and writes registers and data blocks of an SMBus device through the inherited I2CBase
 * transport, adding and checking a CRC-8 packet error code on each transfer. The CRC input
 * rebuilds the bytes as they appear on the bus. For reads, that means the write address, the
 * register and the read address come before the returned data. Reads run under the inherited
 * readLock and empty the input buffer first. Writes only send and read nothing back. Short replies
 * or CRC mismatches yield null for reads.
 */
using System;
using GallaNix.Extensions;

namespace GallaNix.Device
{
    /// <summary>
    /// SMBus设备操作类
    /// </summary>
    public class SMBusHelper : I2CBase
    {
        /// <summary>
        /// 块命令的设备地址
        /// </summary>
        public override byte[] BlockRegAddr { get; set; } = new byte[] { 0x00, 0x44 };

        /// <summary>
        /// 表示写设备地址
        /// </summary>
        public override byte[] WriteSlaveAddr { get; set; } = new byte[] { 0x00, 0x16 };

        /// <summary>
        /// 表示读设备地址
        /// </summary>
        public override byte[] ReadSlaveAddr { get; set; } = new byte[] { 0x00, 0x17 };

        public SMBusHelper(string portName) : base(portName) { }

        /// <summary>
        /// 读，寄存器，返回数据(不含校验位)
        /// </summary>
        /// <param name="register"></param>
        /// <returns></returns>
        public override byte[] ReadWord(byte register)
        {
            // A word read is a 2-byte ReadBytes, so it returns two data bytes or null.
            return ReadBytes(register, 2);
        }

        /// <summary>
        /// 读，寄存器，返回length个数据(不含校验位)
        /// </summary>
        public override byte[] ReadBytes(byte register, int length = 2)
        {
            // Reads sharing readLock cannot interleave one request with another's reply, and
            // discarding the input buffer drops stale bytes before the request goes out.
            lock (readLock)
            {
                //读
                DiscardInBuffer();
                // A read returns the data bytes followed by the device's PEC byte.
                Write(ReadSlaveAddr, register, null, length + 1);
                // With length 2, three bytes are requested and all must arrive: two data bytes and
                // the PEC. Anything shorter returns null.
                byte[] rData = Read(length + 1);
                if (rData == null || rData.Length != length + 1) return null;
                //校验
                byte[] bytes = new byte[length + 3];
                // The CRC input is the write address byte, the register, the read address byte,
                // then the data. For 2 data bytes that makes five bytes in all.
                bytes[0] = WriteSlaveAddr[1];
                bytes[1] = register;
                bytes[2] = ReadSlaveAddr[1];
                Array.Copy(rData, 0, bytes, 3, length);
                byte crcData = bytes.GetCrc8();
                byte rCrc = rData[length];
                byte[] data = new byte[length];
                Array.Copy(rData, 0, data, 0, length);
                // Only the data bytes are returned; the PEC byte is dropped once it matches, and a
                // mismatch gives null.
                return crcData == rCrc ? data : null;
            }
        }

        /// <summary>
        /// 写，寄存器(1字节地址)，数据(不含校验位)
        /// </summary>
        /// <param name="register"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public override bool WriteWord(byte register, byte[] data)
        {
            try
            {
                // A null or empty data array returns false without touching the port.
                if (data == null || data.Length < 1) return false;
                int dataLength = data.Length;
                byte[] buffer = new byte[dataLength + 2];
                buffer[0] = WriteSlaveAddr[1];
                buffer[1] = register;
                Array.Copy(data, 0, buffer, 2, dataLength);
                // The CRC covers the write address byte, the register and the data. A register
                // with two data bytes gives a four-byte CRC input.
                byte crcData = buffer.GetCrc8();

                byte[] sendData = new byte[dataLength + 1];
                Array.Copy(data, 0, sendData, 0, dataLength);
                sendData[dataLength] = crcData;
                // The data is sent with the CRC appended. True only means Write returned, since no
                // acknowledgement is read back.
                Write(WriteSlaveAddr, register, sendData);
                return true;
            }
            catch (Exception ex)
            {
                Extensions.LogExtension.LogFatal(ex);
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 写，寄存器，数据(不含校验位)，与WriteWord相同
        /// </summary>
        public override bool WriteBytes(byte register, byte[] data)
        {
            return WriteWord(register, data);
        }

        /// <summary>
        /// 读块命令
        /// </summary>
        /// <param name="blockAddr"></param>
        /// <returns></returns>
        public override byte[] ReadBlock(byte[] blockAddr)
        {
            lock (readLock)
            {
                DiscardInBuffer();
                // The block is named by a count of 2 followed by blockAddr[1] and then
                // blockAddr[0], so the second array element goes first. The CRC covers these
                // behind the write address and block register.
                byte[] bytesTemp = new byte[] { WriteSlaveAddr[1], BlockRegAddr[1], 0x02, blockAddr[1], blockAddr[0] };
                var crcData = bytesTemp.GetCrc8();
                bytesTemp = new byte[4] { 0x02, blockAddr[1], blockAddr[0], crcData };
                Write(WriteSlaveAddr, BlockRegAddr, bytesTemp);//写，地址、数据
                // A 10 ms pause separates the block-address write from the read request that
                // follows.
                System.Threading.Thread.Sleep(10);
                // Up to 36 bytes are requested. rData[0] is the byte count N that the device
                // reports.
                Write(ReadSlaveAddr, BlockRegAddr, null, 36, 1);//读
                var rData = Read(36);
                if (rData == null || rData.Length < 1) return null;
                int bytesLength = rData[0];
                // The reply must hold the count byte, N data bytes and the PEC, which is N + 2
                // bytes; otherwise null.
                if (rData.Length < bytesLength + 2) return null;
                byte[] data = new byte[bytesLength + 1 + 2 + 1];
                data[0] = WriteSlaveAddr[1];
                data[1] = BlockRegAddr[1];
                data[2] = ReadSlaveAddr[1];
                // The CRC input is the write address, the block register, the read address, then
                // the count byte and its N data bytes.
                Array.Copy(rData, 0, data, 3, bytesLength + 1);
                byte blockCrc = data.GetCrc8();
                byte rCrc = rData[bytesLength + 1];
                if (blockCrc == rCrc)
                {
                    // The count byte and the first two data bytes are skipped, so the result
                    // starts at rData[3]. For example, N = 6 returns rData[3] to rData[6], four
                    // bytes, with the PEC at rData[7].
                    byte[] resultData = new byte[bytesLength - 2];
                    Array.Copy(rData, 3, resultData, 0, resultData.Length);
                    return resultData;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// 写块操作
        /// </summary>
        /// <param name="blockAddr"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public override bool WriteBlock(byte[] blockAddr, byte[] data)
        {
            // blockAddr must have exactly two bytes, or false is returned and nothing is sent.
            // data may be null, which writes a block with no payload.
            if (blockAddr == null || blockAddr.Length != 2) return false;
            try
            {
                int dataLength = data == null ? 0 : data.Length;
                byte[] temp = new byte[dataLength + 2 + 2 + 1];
                temp[0] = WriteSlaveAddr[1];
                temp[1] = BlockRegAddr[1];
                // The count byte covers the two block-address bytes plus the payload. For example,
                // 3 payload bytes give a count of 5.
                temp[2] = (byte)(dataLength + 2);
                temp[3] = blockAddr[1];
                temp[4] = blockAddr[0];
                if (data != null && data.Length > 0) Array.Copy(data, 0, temp, 5, dataLength);
                byte crcData = temp.GetCrc8();
                byte[] sendData = new byte[dataLength + 1 + 2 + 1];
                // Everything from the count byte on is sent, followed by the CRC that was computed
                // with the write address and block register in front. For 3 payload bytes, temp is
                // 8 bytes and sendData is 7.
                Array.Copy(temp, 2, sendData, 0, dataLength + 1 + 2);
                sendData[dataLength + 3] = crcData;
                Write(WriteSlaveAddr, BlockRegAddr, sendData);
                // As with WriteWord, true only means the frame was handed to Write; the device's
                // response is not checked.
                return true;
            }
            catch (Exception ex)
            {
                Extensions.LogExtension.LogFatal(ex);
                throw new Exception(ex.Message);
            }
        }
    }
}
