/*
 * Controls a single-port instrument at 115200 baud through ComBase's Write and ReadBytes, each
 * method sending one fixed frame and checking byte 4 of the reply for a 1. Voltage and current
 * setpoints go out as four reversed BitConverter bytes, and readings come back in bytes 5 to 8.
 * Two private flags remember whether the last successful start was a charge or a discharge. When
 * the requested mode differs, SetAndCharge and SetAndDischarge first send the CloseChgDsg switch
 * command. All errors are logged and rethrown as a plain Exception.
 */
using System;
using GallaNix.Extensions;

namespace GallaNix.Device
{
    /// <summary>
    /// PCM，单口仪表
    /// </summary>
    public class PcmSingleSerial : ComBase
    {
        /// <summary>
        /// BaudRate is assigned in the constructor body, after base(portName) has run.
        /// </summary>
        public PcmSingleSerial(string portName) : base(portName) => BaudRate = 115200;

        /// <summary>
        /// 用于充电设置和放电设置的切换
        /// </summary>
        /// <returns></returns>
        public bool CloseChgDsg()
        {
            try
            {
                byte[] sendData = { 0xf0, 0x06, 0x10, 0x07, 0x00, 0x0d };
                // Write and ReadBytes are called separately here instead of through a single
                // query. Only a reply of exactly 6 bytes with 1 in byte 4 counts as success.
                Write(sendData);
                byte[] data = ReadBytes();
                if (data != null && data.Length == 6 && data[4] == 1)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                ex.LogFatal();
                // The full exception goes to the log. The caller receives a new Exception with
                // only the message, so the original type and stack trace are not available to
                // catch blocks above.
                throw new Exception(ex.Message);
            }

        }

        /// <summary>
        /// //电压设置
        /// </summary>
        /// <param name="volt"></param>
        /// <returns></returns>
        public bool SetBpBnVoltage(float volt)
        {
            try
            {
                byte[] send = BitConverter.GetBytes(volt);
                // BitConverter.GetBytes uses the host byte order. On a little-endian host, the
                // reversal puts the most significant byte first, and that order fills bytes 4 to 7
                // of the frame.
                Array.Reverse(send);
                byte[] sendData = {  0xf0,  0x0d,
                                     0x31,
                                     0x00,//r^w^ld
                                     send[0],
                                     send[1],
                                     send[2],
                                     send[3],
                                     //r^w^广播
                                     0x00,
                                     0x00,
                                     0x00,
                                     0x00,
                                     0x0d
                };
                Write(sendData);
                byte[] data = ReadBytes();
                if (data != null && data.Length == 6 && data[4] == 1)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                ex.LogFatal();
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 获取电压
        /// </summary>
        /// <param name="code">01:充电电压BP 02:充电电压BP-PACK_EXT 03:充电电压BN-BP-PACK_EXT CN:电压实际值 </param>
        /// <returns></returns>
        public float GetVoltage(byte code)
        {
            try
            {
                byte[] send = { 0xf0, 0x06, 0x32, 0x00, code, 0x0d };
                Write(send);
                byte[] data = ReadBytes();
                // At least 9 bytes are needed because the value occupies bytes 5 to 8; longer
                // replies are accepted and the extra bytes ignored.
                if (data != null && data.Length >= 9 && data[4] == 1)
                {
                    byte[] valueBytes = new byte[4];
                    Array.Copy(data, 5, valueBytes, 0, 4);
                    // The reading is rounded to 5 decimals. For example, 3.7000012 becomes 3.7.
                    return (float)Math.Round(valueBytes.BytesReverse().ToFloat(), 5);
                }
                // A missing or refused reply yields 0, which cannot be told apart from a genuine
                // reading of 0.
                return 0;
            }
            catch (Exception ex)
            {
                ex.LogFatal();
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Both flags start false, so the first SetAndCharge or SetAndDischarge never sends
        /// CloseChgDsg. Only those two methods change the flags, and only after the device
        /// acknowledges.
        /// </summary>
        private bool isCharging;
        private bool isDischarging = false;
        /// <summary>
        ///  启动充电
        /// </summary>
        /// <param name="current"></param>
        /// <returns></returns>
        public bool SetAndCharge(float current)
        {
            // Moving from discharge to charge first sends CloseChgDsg. If that is not
            // acknowledged, false is returned and both flags keep their values.
            if (isDischarging)
            {
                if (!CloseChgDsg())
                {
                    return false;
                }
            }
            try
            {
                // The 100 ms pause runs on every call, whether or not a switch command was sent,
                // and blocks the calling thread.
                System.Threading.Thread.Sleep(100);

                byte[] send = BitConverter.GetBytes(current);
                Array.Reverse(send);
                // The current setpoint goes in bytes 8 to 11, after five zero bytes; the command
                // byte at index 2 is the only other difference from the discharge frame.
                byte[] sendData = { 0xf0, 0x0d,
                                     0x33,
                                     //充电
                                     0x00,
                                     0x00,
                                     0x00,
                                     0x00,
                                     0x00,
                                     //SP
                                     send[0],
                                     send[1],
                                     send[2],
                                     send[3],
                                     0x0d
                };
                Write(sendData);
                byte[] data = ReadBytes();
                // Here at least 5 bytes are required, fewer than the 6 CloseChgDsg checks, since
                // only byte 4 is examined.
                if (data != null && data.Length >= 5 && data[4] == 1)
                {
                    // The mode flags change only after a successful acknowledgement, so a failed
                    // start leaves the previous mode recorded.
                    isDischarging = false;
                    isCharging = true;
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                ex.LogFatal();
                throw new Exception(ex.Message);
            }

        }

        /// <summary>
        /// 获取当前充电电流
        /// </summary>
        /// <returns></returns>
        public float GetChargeCurrent()
        {
            try
            {
                byte[] send = { 0xf0, 0x06, 0x34, 0x00, 0x00, 0x0d };
                Write(send);
                byte[] data = ReadBytes();
                // Same decoding as GetVoltage: bytes 5 to 8 when the reply holds at least 9 bytes
                // with 1 in byte 4, otherwise 0.
                if (data != null && data.Length >= 9 && data[4] == 1)
                {
                    byte[] valueBytes = new byte[4];
                    Array.Copy(data, 5, valueBytes, 0, 4);
                    return (float)Math.Round(valueBytes.BytesReverse().ToFloat(), 5);
                }
                return 0;
            }
            catch (Exception ex)
            {
                ex.LogFatal();
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 启动放电
        /// </summary>
        /// <param name="current"></param>
        /// <returns></returns>
        public bool SetAndDischarge(float current)
        {
            // Moving from charge to discharge sends CloseChgDsg first, mirroring SetAndCharge; a
            // refused switch returns false before the pause.
            if (isCharging)
            {
                if (!CloseChgDsg())
                {
                    return false;
                }
            }
            try
            {
                System.Threading.Thread.Sleep(100);

                byte[] send = BitConverter.GetBytes(current);
                Array.Reverse(send);
                byte[] sendData = { 0xf0, 0x0d,
                                     0x35,
                                     //放电
                                     0x00,
                                     0x00,
                                     0x00,
                                     0x00,
                                     0x00,
                                     //SP
                                     send[0],
                                     send[1],
                                     send[2],
                                     send[3],
                                     0x0d
                };
                Write(sendData);
                byte[] data = ReadBytes();
                if (data != null && data.Length >= 5 && data[4] == 1)
                {
                    // The recorded mode becomes discharge only once the device has answered with 1
                    // in byte 4.
                    isDischarging = true;
                    isCharging = false;
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                ex.LogFatal();
                throw new Exception(ex.Message);
            }

        }

        /// <summary>
        /// 放电过程
        /// </summary>
        /// <returns></returns>
        public float GetDischargeCurrent()
        {
            try
            {
                // Same exchange as GetChargeCurrent, differing only in the command byte at index 2
                // of the request.
                byte[] send = { 0xf0, 0x06, 0x36, 0x00, 0x00, 0x0d };
                Write(send);
                byte[] data = ReadBytes();
                if (data != null && data.Length >= 9 && data[4] == 1)
                {
                    byte[] valueBytes = new byte[4];
                    Array.Copy(data, 5, valueBytes, 0, 4);
                    return (float)Math.Round(valueBytes.BytesReverse().ToFloat(), 5);
                }
                return 0;
            }
            catch (Exception ex)
            {
                ex.LogFatal();
                throw new Exception(ex.Message);
            }
        }
    }
}
