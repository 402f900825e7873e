/*
 * Frames I2C transfers for a box reached over a 460800-baud serial port. Every frame is 0xAA, a
 * two-byte slave address, a two-byte register, a two-byte length, the data, then 0x55, so eight
 * bytes surround the payload. A read sends a frame with no data whose length field gives the byte
 * count wanted. Read then waits for the answering frame and checks it before returning its
 * payload. Derived classes supply the addresses and register-level operations. BoxConfig uses its
 * own address pair to switch the box's mode and checks the acknowledgement.
 */
using GallaNix.Extensions;
using System;
using System.Threading;

namespace GallaNix.Device
{
    public abstract class I2CBase : ComBase
    {
        /// <summary>
        /// Register 0x00, used by Query and BoxConfig.
        /// </summary>
        protected readonly byte defaultRegAddr = 0x00;
        /// <summary>
        /// Used only by BoxConfig: the mode byte goes to {0x00,0x00} and the acknowledgement
        /// request to {0x00,0x01}.
        /// </summary>
        private readonly byte[] cfgWriteAddr = new byte[] { 0b00, 0b00 };
        private readonly byte[] cfgReadAddr = new byte[] { 0b00, 0b01 };
        /// <summary>
        /// writeLock covers building and sending one frame, and readLock covers receiving and
        /// checking one. Derived classes also hold readLock around a request plus its read, which
        /// works because lock is reentrant on the same thread.
        /// </summary>
        protected readonly object writeLock = new object();
        protected readonly object readLock = new object();
        public abstract byte[] BlockRegAddr { get; set; } //数据块
        public abstract byte[] WriteSlaveAddr { get; set; } //写地址
        public abstract byte[] ReadSlaveAddr { get; set; } //读地址

        public abstract byte[] ReadBytes(byte addr, int length = 2);

        public abstract bool WriteBytes(byte addr, byte[] data);

        public abstract byte[] ReadWord(byte addr);

        public abstract bool WriteWord(byte addr, byte[] data);

        public abstract byte[] ReadBlock(byte[] blockAddr);

        public abstract bool WriteBlock(byte[] blockAddr, byte[] data);

        /// <summary>
        /// Raised with the raw buffer before any check, so handlers also see frames that Read then
        /// rejects.
        /// </summary>
        public event EventHandler<byte[]> DataArrived;
        public I2CBase(string portName) : base(portName, 460800)
        {
        }

        /// <summary>
        /// Turns a 7-bit address into the write and read bytes in place; for example, baseAddr 0x55
        /// gives write 0xAA and read 0xAB. Only index 1 of each array changes.
        /// </summary>
        public void SetSlaveAddress(byte baseAddr)
        {
            if (WriteSlaveAddr != null && WriteSlaveAddr.Length > 1)
            {
                WriteSlaveAddr[1] = (byte)(baseAddr << 1);
            }

            if (ReadSlaveAddr != null && ReadSlaveAddr.Length > 1)
            {
                ReadSlaveAddr[1] = (byte)(WriteSlaveAddr[1] + 0b0001);
            }
        }

        private void OnDataArrived(byte[] data)
        {
            DataArrived?.Invoke(this, data);
        }

        public byte[] Read(int lenToRead)
        {
            lock (readLock)
            {
                // Waits for the payload plus the 8 framing bytes. ReadBytes may hand back more
                // than that, and the length check below then rejects the buffer.
                var receiveData = base.ReadBytes(lenToRead + 8);
                if (receiveData == null)
                {
                    return null;
                }

                OnDataArrived(receiveData);
                if (receiveData[0] != 0xAA)
                {
                    return null;
                }

                // The length field is big-endian and must equal the buffer length minus 8. A
                // 2-byte answer is a 10-byte buffer with [5]=0x00 and [6]=0x02; extra or missing
                // bytes reject the frame.
                var realReadLen = receiveData[5] * 256 + receiveData[6];
                if ((realReadLen + 8) != receiveData.Length)
                {
                    return null;
                }

                // The end marker sits right after the payload, at index length+7.
                if (receiveData[realReadLen + 7] != 0x55)
                {
                    return null;
                }

                var readBytes = new byte[realReadLen];
                // The payload starts after the seven header bytes.
                Array.Copy(receiveData, 7, readBytes, 0, realReadLen);
                return readBytes;
            }
        }

        /// <summary>
        /// Waits delayTime ms, then builds and sends one frame. With data null, length fills the
        /// length field and the data area stays zero; this is how read requests ask for a byte
        /// count (length 2 gives a 10-byte frame). When data is given, its own length is used and
        /// length is ignored.
        /// </summary>
        public void Write(byte[] slaveAddr, byte[] regAddr, byte[] data, int length = 0, int delayTime = 5)
        {
            lock (writeLock)
            {
                Delay(delayTime);

                var dataLen = data == null ? length : data.Length;
                var dataLenBytes = dataLen.ToBytes();

                var cmdData = new byte[dataLen + 8];
                cmdData[0] = 0xAA;
                // slaveAddr and regAddr each need at least two bytes.
                cmdData[1] = slaveAddr[0];
                cmdData[2] = slaveAddr[1];
                cmdData[3] = regAddr[0];
                cmdData[4] = regAddr[1];
                // Bytes 5 and 6 take the ToBytes result at index 1 and then index 0; Read treats
                // these positions as high byte, then low byte.
                cmdData[5] = dataLenBytes[1];
                cmdData[6] = dataLenBytes[0];
                if (data != null)
                {
                    System.Array.Copy(data, 0, cmdData, 7, dataLen);
                }

                cmdData[dataLen + 7] = 0x55;

                this.Write(cmdData);
            }
        }

        /// <summary>
        /// Builds the same frame with a one-byte register, whose high byte is sent as 0x00.
        /// </summary>
        public void Write(byte[] slaveAddr, byte regAddr, byte[] data, int length = 0, int delayTime = 5)
        {
            lock (writeLock)
            {
                Delay(delayTime);

                var dataLen = data == null ? length : data.Length;
                var dataLenBytes = dataLen.ToBytes();

                var cmdData = new byte[dataLen + 8];
                cmdData[0] = 0xAA;
                cmdData[1] = slaveAddr[0];
                cmdData[2] = slaveAddr[1];
                cmdData[3] = 0x00;
                cmdData[4] = regAddr;
                cmdData[5] = dataLenBytes[1];
                cmdData[6] = dataLenBytes[0];
                if (data != null)
                {
                    System.Array.Copy(data, 0, cmdData, 7, dataLen);
                }

                cmdData[dataLen + 7] = 0x55;

                this.Write(cmdData);
            }
        }

        /// <summary>
        /// Sends a one-byte read request to the read slave at register 0x00 and succeeds only when
        /// the first payload byte is 0x79. A closed port returns false without sending.
        /// </summary>
        protected bool Query()
        {
            if (!this.IsOpen) return false;

            this.Write(this.ReadSlaveAddr, this.defaultRegAddr, null, 1);
            var readBytes = this.Read(1);
            return readBytes != null && readBytes[0] == 0x79;
        }

        /// <summary>
        /// Busy-waits on the wall clock in 1 ms sleeps; zero or a negative value returns at once.
        /// </summary>
        protected static void Delay(int milliseconds)
        {
            if (milliseconds < 0) return;
            var tick = DateTime.Now;
            while (DateTime.Now - tick < TimeSpan.FromMilliseconds(milliseconds)) Thread.Sleep(1);
        }

        /// <summary>
        /// 设置盒子工作
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        private bool BoxConfig(byte cmd)
        {
            // Sends the mode byte and waits 5 ms. It then clears input so that Read sees only the
            // answer to the next frame, and sends {0x01,0x00} to the read address. Success needs a
            // payload of exactly 0x01 followed by 0x79.
            if (!this.IsOpen) return false;
            this.Write(this.cfgWriteAddr, this.defaultRegAddr, new byte[] { cmd });
            Delay(5);
            this.DiscardInBuffer();
            this.Write(this.cfgReadAddr, this.defaultRegAddr, new byte[] { 0b01, 0b00 });
            var readBytes = this.Read(2);
            return readBytes != null && readBytes.Length == 2 && readBytes[0] == 0x01 && readBytes[1] == 0x79;
        }

        /// <summary>
        /// I2C启动app功能
        /// </summary>
        /// <returns></returns>
        public bool ConfigApplication()
        {
            return this.BoxConfig(0x00);
        }

        /// <summary>
        /// I2C启动bootloader功能
        /// </summary>
        /// <returns></returns>
        public bool ConfigBootloader()
        {
            return this.BoxConfig(0x01);
        }

        /// <summary>
        /// 通用接口这是为I2C 100Kbps通信方式
        /// </summary>
        /// <returns></returns>
        public bool ConfigI2C100K()
        {
            return this.BoxConfig(0x03);
        }

        /// <summary>
        /// 通用接口这是为I2C 400Kbps通信方式
        /// </summary>
        /// <returns></returns>
        public bool ConfigI2C400K()
        {
            return this.BoxConfig(0x04);
        }

        /// <summary>
        /// 通用接口这是为I2C通信方式4
        /// </summary>
        /// <returns></returns>
        public bool ConfigI2CMode()
        {
            return this.BoxConfig(0x05);
        }

        /// <summary>
        /// 通用接口这是为HDQ通信方式3-3情况
        /// </summary>
        /// <returns></returns>
        public bool ConfigHDQMode()
        {
            return this.BoxConfig(0x06);
        }
    }
}
