// Stand-in for the I2C adapter box that I2CBase drives, with two devices behind it. Frames both
// ways: 0xAA, slave address (2 bytes), register (2 bytes), data length (2 bytes, big-endian), the
// data, 0x55; a read request carries as many zero bytes as it wants back.
// - Box configuration, slave 00 00 (the mode byte) and 00 01: answered 0x01 0x79.
// - An I2C device at 7-bit address 0x55 (write 0xAA, read 0xAB): registers that keep what is
//   written; data-flash blocks through 0x3E, where two bytes (address low byte first) choose a
//   block and more bytes are a block write that is kept once 0x60 gets its checksum (the inverted
//   byte sum of address and data) and length (data + 4). A 36-byte read of 0x3E gives the
//   address, 32 data bytes, the checksum and the length.
// - An SMBus device at 0x16/0x17: every write ends in a PEC (CRC-8, polynomial 0x07, over the
//   write address, register and data) and is dropped when it is wrong; reads answer the data and
//   its PEC over write address, register, read address and data. Blocks go through 0x44: a write
//   is the count (data + 2), the block address low byte first, then the data; a count of 2 only
//   chooses the block. A 36-byte read of 0x44 gives the count, address, data and PEC.
// An address where no device sits gets no answer.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bench
{
    public sealed class I2CBox : Instrument
    {
        private const int BlockSize = 32;

        private readonly byte[] i2cRegisters = new byte[0x10000];
        private readonly byte[] smbRegisters = new byte[0x10000];
        private readonly Dictionary<int, byte[]> i2cFlash = new Dictionary<int, byte[]>();
        private readonly Dictionary<int, byte[]> smbFlash = new Dictionary<int, byte[]>();
        private int i2cBlock;
        private int smbBlock;
        private byte[]? pendingBlock;

        protected override void Handle()
        {
            while (Received.Count >= 7)
            {
                if (Received[0] != 0xAA)
                {
                    Received.RemoveAt(0);
                    continue;
                }

                int length = Received[5] * 256 + Received[6];
                if (Received.Count < length + 8)
                {
                    return;
                }

                byte[] frame = Received.GetRange(0, length + 8).ToArray();
                Received.RemoveRange(0, length + 8);
                if (frame[length + 7] == 0x55)
                {
                    Serve(frame[1] << 8 | frame[2], frame[3] << 8 | frame[4], frame.Skip(7).Take(length).ToArray());
                }
            }
        }

        private void Serve(int slave, int register, byte[] data)
        {
            switch (slave)
            {
                case 0x0000:
                case 0x0001:
                    Answer(slave, register, new byte[] { 0x01, 0x79 });
                    break;
                case 0x00AA:
                    WriteI2C(register, data);
                    break;
                case 0x00AB:
                    Answer(slave, register, register == 0x3E
                        ? Fit(BlockAnswer(i2cBlock), data.Length)
                        : Slice(i2cRegisters, register, data.Length));
                    break;
                case 0x0016:
                    WriteSmb(register, data);
                    break;
                case 0x0017:
                    Answer(slave, register, register == 0x44
                        ? Fit(SmbBlockAnswer(register), data.Length)
                        : WithPec(Slice(smbRegisters, register, data.Length - 1), register));
                    break;
            }
        }

        private void WriteI2C(int register, byte[] data)
        {
            if (register == 0x3E && data.Length == 2)
            {
                i2cBlock = data[0] | data[1] << 8;
            }
            else if (register == 0x3E)
            {
                pendingBlock = data.Length >= 2 && data.Length <= BlockSize + 2 ? data : null;
            }
            else if (register == 0x60 && data.Length == 2)
            {
                if (pendingBlock != null && data[0] == CheckSum(pendingBlock) && data[1] == pendingBlock.Length + 2)
                {
                    i2cBlock = pendingBlock[0] | pendingBlock[1] << 8;
                    i2cFlash[i2cBlock] = pendingBlock.Skip(2).ToArray();
                }
                pendingBlock = null;
            }
            else
            {
                Array.Copy(data, 0, i2cRegisters, register, Math.Min(data.Length, i2cRegisters.Length - register));
            }
        }

        private void WriteSmb(int register, byte[] data)
        {
            if (data.Length < 2)
            {
                return;
            }

            byte[] payload = data.Take(data.Length - 1).ToArray();
            if (Crc8(new[] { (byte)0x16, (byte)register }.Concat(payload)) != data[^1])
            {
                return;
            }

            if (register != 0x44)
            {
                Array.Copy(payload, 0, smbRegisters, register, Math.Min(payload.Length, smbRegisters.Length - register));
            }
            else if (payload.Length >= 3 && payload[0] == payload.Length - 1 && payload.Length <= BlockSize + 3)
            {
                smbBlock = payload[1] | payload[2] << 8;
                if (payload.Length > 3)
                {
                    smbFlash[smbBlock] = payload.Skip(3).ToArray();
                }
            }
        }

        /// <summary>Address (low byte first), 32 data bytes, checksum, length.</summary>
        private byte[] BlockAnswer(int block)
        {
            byte[] data = i2cFlash.GetValueOrDefault(block, new byte[BlockSize]);
            var answer = new byte[BlockSize + 4];
            answer[0] = (byte)block;
            answer[1] = (byte)(block >> 8);
            data.CopyTo(answer, 2);
            answer[BlockSize + 2] = CheckSum(answer.Take(data.Length + 2));
            answer[BlockSize + 3] = (byte)(data.Length + 4);
            return answer;
        }

        /// <summary>Count, address (low byte first), data, PEC.</summary>
        private byte[] SmbBlockAnswer(int register)
        {
            byte[] data = smbFlash.GetValueOrDefault(smbBlock, new byte[BlockSize]);
            byte[] block = new[] { (byte)(data.Length + 2), (byte)smbBlock, (byte)(smbBlock >> 8) }.Concat(data).ToArray();
            return WithPec(block, register);
        }

        private static byte[] WithPec(byte[] data, int register) =>
            data.Append(Crc8(new[] { (byte)0x16, (byte)register, (byte)0x17 }.Concat(data))).ToArray();

        private static byte[] Slice(byte[] memory, int start, int count) =>
            memory.Skip(start).Take(Math.Max(count, 0)).ToArray();

        private static byte[] Fit(byte[] answer, int length)
        {
            Array.Resize(ref answer, length);
            return answer;
        }

        private void Answer(int slave, int register, byte[] data)
        {
            var frame = new List<byte> { 0xAA, (byte)(slave >> 8), (byte)slave, (byte)(register >> 8), (byte)register,
                (byte)(data.Length >> 8), (byte)data.Length };
            frame.AddRange(data);
            frame.Add(0x55);
            Reply(frame.ToArray());
        }

        private static byte CheckSum(IEnumerable<byte> bytes) => (byte)~bytes.Aggregate(0, (sum, b) => sum + b);

        private static byte Crc8(IEnumerable<byte> bytes)
        {
            byte crc = 0;
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (byte)((crc & 0x80) != 0 ? crc << 1 ^ 0x07 : crc << 1);
                }
            }
            return crc;
        }
    }
}
