/*
 * Implements the I2CBase register operations with default addresses 0xAA for writes and 0xAB for
 * reads, a block register of 0x003E and a check register of 0x0060. Byte and word transfers send
 * one framed request and read the answer. Block reads select a block address and read a fixed
 * 36-byte reply checked by checksum. Block writes send the address and data, then a checksum and
 * length to the check register.
 */
using GallaNix.Extensions;
using System;

namespace GallaNix.Device
{
    public class I2CHelper : I2CBase
    {
        /// <summary>
        /// Receives the checksum-and-length frame that follows a block write with data.
        /// </summary>
        private readonly byte[] checkRegAddr = new byte[] { 0x00, 0x60 };
        /// <summary>
        /// Property initializers run per instance, so SetSlaveAddress changes only this object's
        /// arrays.
        /// </summary>
        public override byte[] BlockRegAddr { get; set; } = { 0x00, 0x3E };
        public override byte[] WriteSlaveAddr { get; set; } = { 0x00, 0xAA };
        public override byte[] ReadSlaveAddr { get; set; } = { 0x00, 0xAB };
        public I2CHelper(string portName) : base(portName)
        {
        }

        public I2CHelper(string portName, byte baseAddr) : base(portName)
        {
            // Replaces the default address bytes; for example, 0x55 yields the same 0xAA/0xAB as
            // the defaults.
            SetSlaveAddress(baseAddr);
        }

        public override byte[] ReadBytes(byte addr, int length = 2)
        {
            // Clears input and asks for length bytes from register addr with the default 5 ms
            // delay. It returns the checked payload, or null.
            this.DiscardInBuffer();
            base.Write(this.ReadSlaveAddr, addr, null, length);
            return Read(length);
        }

        public override bool WriteBytes(byte addr, byte[] data)
        {
            try
            {
                this.Write(this.WriteSlaveAddr, addr, data);
                return true;
            }
            catch (Exception ex)
            {
                // Logs the failure, then throws a new Exception carrying only the message, so the
                // original type and stack trace do not reach the caller.
                ex.LogFatal();
                throw new Exception(ex.Message);
            }
        }

        public override byte[] ReadWord(byte addr)
        {
            lock (readLock)
            {
                this.DiscardInBuffer();
                // A delay of 0 sends the request at once; readLock is held across both the request
                // and the read.
                base.Write(this.ReadSlaveAddr, addr, null, 2, 0);
                var receiveBytes = Read(2);
                return receiveBytes;
            }
        }

        public override bool WriteWord(byte register, byte[] data)
        {
            // Null or empty data returns false without sending anything.
            if (data == null || data.Length == 0) return false;
            this.Write(this.WriteSlaveAddr, register, data, delayTime: 0);
            return true;
        }

        public override byte[] ReadBlock(byte[] blockAddr)
        {
            lock (readLock)
            {
                this.DiscardInBuffer();
                // Selects the block by writing blockAddr, passed through SwitchBytes, to the block
                // register, then requests 36 bytes from it after 1 ms.
                this.Write(this.WriteSlaveAddr, this.BlockRegAddr, blockAddr.SwitchBytes());
                this.Write(this.ReadSlaveAddr, this.BlockRegAddr, null, 36, delayTime: 1);
                var receiveBytes = Read(36);
                if (receiveBytes == null || receiveBytes.Length != 36) return null;

                // Byte 35 holds a count. The first count minus 2 bytes are checksummed against
                // byte 34, and the bytes from index 2 up to that length are returned. For example,
                // byte 35 = 36 gives length 34, a checksum over bytes 0–33, and 32 bytes returned
                // from index 2.
                var length = receiveBytes[35] - 2;
                if (length > 34 || length <= 0) return null;
                var chkBytes = new byte[length];
                Array.Copy(receiveBytes, 0, chkBytes, 0, length);
                var sum = chkBytes.GetCheckSum();

                if (receiveBytes[34] != sum) return null;

                var buffer = new byte[length - 2];
                Array.Copy(receiveBytes, 2, buffer, 0, buffer.Length);
                return buffer;
            }
        }

        public override bool WriteBlock(byte[] blockAddr, byte[] data)
        {
            // blockAddr must be exactly two bytes; it is sent with its two bytes in reverse order,
            // ahead of the data.
            if (blockAddr == null || blockAddr.Length != 2) return false;
            var dataLen = data == null ? 0 : data.Length;
            var cmdData = new byte[dataLen + 2];
            cmdData[0] = blockAddr[1];
            cmdData[1] = blockAddr[0];
            if (data != null)
            {
                System.Array.Copy(data, 0, cmdData, 2, dataLen);
            }

            this.Write(this.WriteSlaveAddr, this.BlockRegAddr, cmdData);

            // With no data, only the block address is written and no checksum frame follows.
            if (data == null || data.Length == 0) return true;
            // The checksum covers the reversed address plus the data. The length byte is the data
            // length plus 4, so 32 data bytes send 36.
            var sum = cmdData.GetCheckSum();
            var sendLen = (byte)(dataLen + 4);
            var chkData = new byte[] { sum, sendLen };
            this.Write(this.WriteSlaveAddr, this.checkRegAddr, chkData);
            return true;
        }
    }
}
