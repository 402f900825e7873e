/*
 * Drives a multi-channel instrument over a serial link at 115200 baud by sending short
 * fixed-layout frames and checking fixed-length replies. Four templates (close, open, write, read)
 * are cloned per call, stamped with a function code at index 2, and passed to the inherited Query
 * with the reply length expected. CloseFunction, OpenFunction, SetValue and GetValue do all the
 * protocol work. The named methods below only pick a FunctionCodes entry and, for charge and
 * discharge currents, check an upper limit first. Writes report success as a bool; reads report
 * failure as NaN.
 */
using System;
using System.Diagnostics;
using GallaNix.Extensions;

namespace GallaNix.Device
{
    /// <summary>
    /// Port handling, timeouts and the request/reply exchange in Query come from ComBase; this
    /// class adds only frame building and reply parsing.
    /// </summary>
    public class PcmMultipleSerial : ComBase
    {
        /// <summary>
        /// 第一个为功能码
        /// </summary>
        private readonly byte[] closeBase = new byte[] { 0xdb, 0x05, 0x01, OperationCodes.CloseFunction, 0x0D };

        /// <summary>
        /// 第一个为功能码
        /// </summary>
        private readonly byte[] openBase = new byte[] { 0xdb, 0x05, 0x01, OperationCodes.OpenFunction, 0x0D };

        /// <summary>
        /// 设置功率两个为功能码  第三个第四个第五个第六个
        /// </summary>
        private readonly byte[] writeBase = new byte[] { 0xdb, 0x09, 0x01, OperationCodes.WriteValue, 0x00, 0x00, 0x00, 0x00, 0x0D };

        /// <summary>
        /// 第一个为功能码
        /// </summary>
        private readonly byte[] readBase = new byte[] { 0xdb, 0x05, 0x01, OperationCodes.ReadValue, 0x0D };

        /// <summary>
        /// 双口仪表_数据处理
        /// </summary>
        /// <param name="portName"></param>
        public PcmMultipleSerial(string portName) : base(portName, 115200)
        {
            // Sets the inherited read timeout used while waiting for each reply. The baud rate is
            // fixed at 115200 through the base constructor call above.
            ReadTimeout = 500;
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="funcCode"></param>
        /// <returns></returns>
        public bool CloseFunction(byte funcCode)
        {
            // Each call fills a copy of the shared template, so two calls running at once on one
            // instance cannot send each other's function code.
            var frame = (byte[])closeBase.Clone();
            // Only index 2 changes between close commands; every other byte comes unchanged from
            // the template, so the function code alone decides what is closed.
            frame[2] = funcCode;
            // Query is told to expect 6 bytes. A null reply or one of any other length is turned
            // into false on the next line.
            var res = Query(frame, 6);
            if (res == null || res.Length != 6) return false;
            // Success is a 1 in byte 4 of the reply. Any other value there makes the method return
            // false, the same result as a missing reply.
            return res[4] == 1;
        }

        /// <summary>
        /// 打开
        /// </summary>
        /// <param name="funcCode"></param>
        /// <returns></returns>
        public bool OpenFunction(byte funcCode)
        {
            // Same flow as CloseFunction but with the open template: clone, stamp the function
            // code at index 2, expect 6 bytes, and treat byte 4 equal to 1 as success.
            var frame = (byte[])openBase.Clone();
            frame[2] = funcCode;
            var res = Query(frame, 6);
            if (res == null || res.Length != 6) return false;
            return res[4] == 1;
        }

        /// <summary>
        /// 设置某某值
        /// </summary>
        /// <param name="funcCode"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool SetValue(byte funcCode, float value)
        {
            var frame = (byte[])writeBase.Clone();
            frame[2] = funcCode;
            // ToBytes comes from GallaNix.Extensions. Its four bytes are written back to front
            // into indices 4 to 7, so bytes[3] is sent first and bytes[0] last, just before the
            // closing template byte.
            var bytes = value.ToBytes();
            frame[4] = bytes[3];
            frame[5] = bytes[2];
            frame[6] = bytes[1];
            frame[7] = bytes[0];
            // A write is acknowledged the same way as open and close: a 6-byte reply with 1 in
            // byte 4, otherwise false.
            var res = Query(frame, 6);
            if (res == null || res.Length != 6) return false;
            return res[4] == 1;
        }

        /// <summary>
        /// 获取某某值
        /// </summary>
        /// <param name="funcCode"></param>
        /// <returns></returns>
        public float GetValue(byte funcCode)
        {
            var frame = (byte[])readBase.Clone();
            frame[2] = funcCode;
            // Read replies are expected to be 10 bytes long, four bytes longer than the
            // acknowledgements, because they carry the value in bytes 5 to 8.
            var res = Query(frame, 10);
            // NaN rather than 0 marks a missing or short reply, so callers must test with
            // float.IsNaN. A comparison such as value == float.NaN is always false, even for this
            // result.
            if (res == null || res.Length != 10) return float.NaN;
            // The value bytes are taken from byte 8 down to byte 5 and handed to
            // BitConverter.ToSingle, which reads them in the host's own byte order.
            var bytes = new[] { res[8], res[7], res[6], res[5] };
            // The decoded float is rounded to 4 decimals. For example, a decoded 12.3456789 comes
            // back as about 12.3457 after the cast back to float.
            var value = (float)Math.Round(BitConverter.ToSingle(bytes, 0), 4);
            // Debug.WriteLine is compiled only into DEBUG builds, so release builds print nothing
            // here.
            Debug.WriteLine(value);
            return value;
        }

        /// <summary>
        /// 打开电压环1功能
        /// </summary>
        /// <returns></returns>
        public bool OpenVoltageLoop01()
        {
            // The eight voltage-loop open and close wrappers map loop numbers 01 to 04 onto
            // FunctionCodes.VoltageLoop01 to 04. Each passes the bool from OpenFunction or
            // CloseFunction straight through, with no handling of its own.
            return OpenFunction(FunctionCodes.VoltageLoop01);
        }

        /// <summary>
        /// 打开电压环2功能
        /// </summary>
        /// <returns></returns>
        public bool OpenVoltageLoop02()
        {
            return OpenFunction(FunctionCodes.VoltageLoop02);
        }

        /// <summary>
        /// 打开电压环3功能
        /// </summary>
        /// <returns></returns>
        public bool OpenVoltageLoop03()
        {
            return OpenFunction(FunctionCodes.VoltageLoop03);
        }

        /// <summary>
        /// 打开电压环4功能
        /// </summary>
        /// <returns></returns>
        public bool OpenVoltageLoop04()
        {
            return OpenFunction(FunctionCodes.VoltageLoop04);
        }

        /// <summary>
        /// 关闭电压环1功能
        /// </summary>
        /// <returns></returns>
        public bool CloseVoltageLoop01()
        {
            return CloseFunction(FunctionCodes.VoltageLoop01);
        }

        /// <summary>
        /// 关闭电压环2功能
        /// </summary>
        /// <returns></returns>
        public bool CloseVoltageLoop02()
        {
            return CloseFunction(FunctionCodes.VoltageLoop02);
        }

        /// <summary>
        /// 关闭电压环3功能
        /// </summary>
        /// <returns></returns>
        public bool CloseVoltageLoop03()
        {
            return CloseFunction(FunctionCodes.VoltageLoop03);
        }

        /// <summary>
        /// 关闭电压环4功能
        /// </summary>
        /// <returns></returns>
        public bool CloseVoltageLoop04()
        {
            return CloseFunction(FunctionCodes.VoltageLoop04);
        }

        /// <summary>
        /// 设置电压环1功能值
        /// </summary>
        /// <returns></returns>
        public bool SetVoltageLoop01(double value)
        {
            // The double is narrowed to float before framing, so precision beyond about seven
            // significant digits is lost. For example, 12.3456789012 is sent as about 12.345679.
            // There is no range check for loop values.
            return SetValue(FunctionCodes.VoltageLoop01, (float)value);
        }

        /// <summary>
        /// 设置电压环2功能值
        /// </summary>
        /// <returns></returns>
        public bool SetVoltageLoop02(double value)
        {
            return SetValue(FunctionCodes.VoltageLoop02, (float)value);
        }

        /// <summary>
        /// 设置电压环3功能值
        /// </summary>
        /// <returns></returns>
        public bool SetVoltageLoop03(double value)
        {
            return SetValue(FunctionCodes.VoltageLoop03, (float)value);
        }

        /// <summary>
        /// 设置电压环4功能值
        /// </summary>
        /// <returns></returns>
        public bool SetVoltageLoop04(double value)
        {
            return SetValue(FunctionCodes.VoltageLoop04, (float)value);
        }

        /// <summary>
        /// 获取电压环1功能设置值
        /// </summary>
        /// <returns></returns>
        public float GetVoltageLoop01()
        {
            // Returns whatever GetValue produced, so a failed or short reply reaches the caller as
            // NaN, not as 0.
            return GetValue(FunctionCodes.VoltageLoop01);
        }

        /// <summary>
        /// 获取电压环2功能设置值
        /// </summary>
        /// <returns></returns>
        public float GetVoltageLoop02()
        {
            return GetValue(FunctionCodes.VoltageLoop02);
        }

        /// <summary>
        /// 获取电压环3功能设置值
        /// </summary>
        /// <returns></returns>
        public float GetVoltageLoop03()
        {
            return GetValue(FunctionCodes.VoltageLoop03);
        }

        /// <summary>
        /// 获取电压环4功能设置值
        /// </summary>
        /// <returns></returns>
        public float GetVoltageLoop04()
        {
            return GetValue(FunctionCodes.VoltageLoop04);
        }

        /// <summary>
        /// 打开环高压1功能
        /// </summary>
        /// <returns></returns>
        public bool OpenHighVoltageLoop01()
        {
            // The high-voltage methods use FunctionCodes.VoltageLoaderLoop01 to 03 for loops 1 to
            // 3, and VoltageLoderLoop04 for loop 4. These names are exactly as written in
            // FunctionCodes, and renaming one means changing every method that uses it here.
            return OpenFunction(FunctionCodes.VoltageLoaderLoop01);
        }

        /// <summary>
        /// 打开环高压2功能
        /// </summary>
        /// <returns></returns>
        public bool OpenHighVoltageLoop02()
        {
            return OpenFunction(FunctionCodes.VoltageLoaderLoop02);
        }

        /// <summary>
        /// 打开环高压3功能
        /// </summary>
        /// <returns></returns>
        public bool OpenHighVoltageLoop03()
        {
            return OpenFunction(FunctionCodes.VoltageLoaderLoop03);
        }

        /// <summary>
        /// 打开环高压4功能
        /// </summary>
        /// <returns></returns>
        public bool OpenHighVoltageLoop04()
        {
            // Loop 4 uses FunctionCodes.VoltageLoderLoop04. The close, set and get methods for
            // high-voltage loop 4 below use the same member.
            return OpenFunction(FunctionCodes.VoltageLoderLoop04);
        }

        /// <summary>
        /// 关闭环高压1功能
        /// </summary>
        /// <returns></returns>
        public bool CloseHighVoltageLoop01()
        {
            return CloseFunction(FunctionCodes.VoltageLoaderLoop01);
        }

        /// <summary>
        /// 关闭环高压2功能
        /// </summary>
        /// <returns></returns>
        public bool CloseHighVoltageLoop02()
        {
            return CloseFunction(FunctionCodes.VoltageLoaderLoop02);
        }

        /// <summary>
        /// 关闭环高压3功能
        /// </summary>
        /// <returns></returns>
        public bool CloseHighVoltageLoop03()
        {
            return CloseFunction(FunctionCodes.VoltageLoaderLoop03);
        }

        /// <summary>
        /// 关闭环高压4功能
        /// </summary>
        /// <returns></returns>
        public bool CloseHighVoltageLoop04()
        {
            return CloseFunction(FunctionCodes.VoltageLoderLoop04);
        }

        /// <summary>
        /// 设置环高压1功能值
        /// </summary>
        /// <returns></returns>
        public bool SetHighVoltageValueLoop01(double value)
        {
            // Like the voltage-loop setters, the high-voltage setters send any value after
            // narrowing it to float; no limit is checked before SetValue.
            return SetValue(FunctionCodes.VoltageLoaderLoop01, (float)value);
        }

        /// <summary>
        /// 设置环高压2功能值
        /// </summary>
        /// <returns></returns>
        public bool SetHighVoltageValueLoop02(double value)
        {
            return SetValue(FunctionCodes.VoltageLoaderLoop02, (float)value);
        }

        /// <summary>
        /// 设置环高压3功能值
        /// </summary>
        /// <returns></returns>
        public bool SetHighVoltageValueLoop03(double value)
        {
            return SetValue(FunctionCodes.VoltageLoaderLoop03, (float)value);
        }

        /// <summary>
        /// 设置环高压4功能值
        /// </summary>
        /// <returns></returns>
        public bool SetHighVoltageValueLoop04(double value)
        {
            return SetValue(FunctionCodes.VoltageLoderLoop04, (float)value);
        }

        /// <summary>
        /// 获取环高压1功能设置值
        /// </summary>
        /// <returns></returns>
        public float GetHighVoltageValueLoop01()
        {
            // Each high-voltage getter returns the rounded value from GetValue, or NaN when the
            // 10-byte reply does not arrive.
            return GetValue(FunctionCodes.VoltageLoaderLoop01);
        }

        /// <summary>
        /// 获取环高压2功能设置值
        /// </summary>
        /// <returns></returns>
        public float GetHighVoltageValueLoop02()
        {
            return GetValue(FunctionCodes.VoltageLoaderLoop02);
        }

        /// <summary>
        /// 获取环高压3功能设置值
        /// </summary>
        /// <returns></returns>
        public float GetHighVoltageValueLoop03()
        {
            return GetValue(FunctionCodes.VoltageLoaderLoop03);
        }

        /// <summary>
        /// 获取环高压4功能设置值
        /// </summary>
        /// <returns></returns>
        public float GetHighVoltageValueLoop04()
        {
            return GetValue(FunctionCodes.VoltageLoderLoop04);
        }

        /// <summary>
        /// 打开充电电流的低档
        /// </summary>
        /// <returns></returns>
        public bool OpenLowCurrentCharge()
        {
            // Charge currents come in three ranges, low, mid and high. Each range has one function
            // code shared by its open, close, set and get methods.
            return OpenFunction(FunctionCodes.LowCurrentCharge);
        }

        /// <summary>
        /// 打开充电电流的中档
        /// </summary>
        /// <returns></returns>
        public bool OpenMidCurrentCharge()
        {
            return OpenFunction(FunctionCodes.MidCurrentCharge);
        }

        /// <summary>
        /// 打开充电电流的高档
        /// </summary>
        /// <returns></returns>
        public bool OpenHighCurrentCharge()
        {
            return OpenFunction(FunctionCodes.HighCurrentCharge);
        }

        /// <summary>
        /// 关闭充电电流的低档
        /// </summary>
        /// <returns></returns>
        public bool CloseLowCurrentCharge()
        {
            return CloseFunction(FunctionCodes.LowCurrentCharge);
        }

        /// <summary>
        /// 关闭充电电流的中档
        /// </summary>
        /// <returns></returns>
        public bool CloseMidCurrentCharge()
        {
            return CloseFunction(FunctionCodes.MidCurrentCharge);
        }

        /// <summary>
        /// 关闭充电电流的高档
        /// </summary>
        /// <returns></returns>
        public bool CloseHighCurrentCharge()
        {
            return CloseFunction(FunctionCodes.HighCurrentCharge);
        }

        /// <summary>
        /// 设置充电电流低档值
        /// </summary>
        /// <returns></returns>
        public bool SetLowChargeCurrent(double value)
        {
            // Only an upper bound is checked. The value 4 itself passes, while 4.01 shows the
            // error box and returns false without sending anything to the device.
            if (value > 4)
            {
                // The caller gets the same false as for a refused or missing device reply, so the
                // return value alone does not tell a limit error from a device failure.
                Service.NoticeBoxService.ShowError("设置高低档充电电流范围错误，该值应该小于4！");
                return false;
            }
            return SetValue(FunctionCodes.LowCurrentCharge, (float)value);
        }

        /// <summary>
        /// 设置充电电流中档值
        /// </summary>
        /// <returns></returns>
        public bool SetMidChargeCurrent(double value)
        {
            // The mid-range limit is 18. For example, 18 is sent, while 18.5 returns false with no
            // serial traffic.
            if (value > 18)
            {
                Service.NoticeBoxService.ShowError("设置中档充电电流范围错误，该值应该小于18！");
                return false;
            }
            return SetValue(FunctionCodes.MidCurrentCharge, (float)value);
        }

        /// <summary>
        /// 设置充电电流高档值
        /// </summary>
        /// <returns></returns>
        public bool SetHighChargeCurrent(double value)
        {
            // The high-range limit is 45, checked the same way: values equal to 45 go through.
            if (value > 45)
            {
                Service.NoticeBoxService.ShowError("设置高档充电电流范围错误，该值应该小于45！");
                return false;
            }
            return SetValue(FunctionCodes.HighCurrentCharge, (float)value);
        }

        /// <summary>
        /// 获取充电电流低档值
        /// </summary>
        /// <returns></returns>
        public float GetLowChargeCurrent()
        {
            // Reads back the low-range charge current setting; NaN on a failed read.
            return GetValue(FunctionCodes.LowCurrentCharge);
        }

        /// <summary>
        /// 获取充电电流中档值
        /// </summary>
        /// <returns></returns>
        public float GetMidChargeCurrent()
        {
            return GetValue(FunctionCodes.MidCurrentCharge);
        }

        /// <summary>
        /// 获取充电电流高档值
        /// </summary>
        /// <returns></returns>
        public float GetHighChargeCurrent()
        {
            return GetValue(FunctionCodes.HighCurrentCharge);
        }

        /// <summary>
        /// 打开放电电流的低档
        /// </summary>
        /// <returns></returns>
        public bool OpenLowCurrentDischarge()
        {
            // The discharge open and close methods mirror the charge ones, each using its own
            // LowCurrentDischarge, MidCurrentDischarge or HighCurrentDischarge code.
            return OpenFunction(FunctionCodes.LowCurrentDischarge);
        }

        /// <summary>
        /// 打开放电电流的中档
        /// </summary>
        /// <returns></returns>
        public bool OpenMidCurrentDischarge()
        {
            return OpenFunction(FunctionCodes.MidCurrentDischarge);
        }

        /// <summary>
        /// 打开放电电流的高档
        /// </summary>
        /// <returns></returns>
        public bool OpenHighCurrentDischarge()
        {
            return OpenFunction(FunctionCodes.HighCurrentDischarge);
        }

        /// <summary>
        /// 关闭放电电流的低档
        /// </summary>
        /// <returns></returns>
        public bool CloseLowCurrentDischarge()
        {
            return CloseFunction(FunctionCodes.LowCurrentDischarge);
        }

        /// <summary>
        /// 关闭放电电流的中档
        /// </summary>
        /// <returns></returns>
        public bool CloseMidCurrentDischarge()
        {
            return CloseFunction(FunctionCodes.MidCurrentDischarge);
        }

        /// <summary>
        /// 关闭放电电流的高档
        /// </summary>
        /// <returns></returns>
        public bool CloseHighCurrentDischarge()
        {
            return CloseFunction(FunctionCodes.HighCurrentDischarge);
        }

        /// <summary>
        /// 设置低档放电电流
        /// </summary>
        /// <returns></returns>
        public bool SetLowDischargeCurrent(double value)
        {
            // Discharge limits are the same as for charging: 4, 18 and 45 for low, mid and high. A
            // value equal to the limit is accepted and sent.
            if (value > 4)
            {
                Service.NoticeBoxService.ShowError("设置低档放电电流范围错误，该值应该小于4！");
                return false;
            }
            return SetValue(FunctionCodes.LowCurrentDischarge, (float)value);
        }

        /// <summary>
        /// 设置中档放电电流
        /// </summary>
        /// <returns></returns>
        public bool SetMidDischargeCurrent(double value)
        {
            // Above 18 the error is shown and false returned before any frame is built.
            if (value > 18)
            {
                Service.NoticeBoxService.ShowError("设置中档放电电流范围错误，该值应该小于18！");
                return false;
            }
            return SetValue(FunctionCodes.MidCurrentDischarge, (float)value);
        }

        /// <summary>
        /// 设置高档放电电流
        /// </summary>
        /// <returns></returns>
        public bool SetHighDischargeCurrent(double value)
        {
            // Above 45 the error is shown and false returned; otherwise the value is narrowed to
            // float and written.
            if (value > 45)
            {
                Service.NoticeBoxService.ShowError("设置高档放电电流范围错误，该值应该小于45！");
                return false;
            }
            return SetValue(FunctionCodes.HighCurrentDischarge, (float)value);
        }

        /// <summary>
        /// 获取低档放电电流值
        /// </summary>
        /// <returns></returns>
        public float GetLowDischargeCurrent()
        {
            // The discharge getters share GetValue's behaviour: a rounded float on a full 10-byte
            // reply, NaN otherwise.
            return GetValue(FunctionCodes.LowCurrentDischarge);
        }

        /// <summary>
        /// 获取中档放电电流值
        /// </summary>
        /// <returns></returns>
        public float GetMidDischargeCurrent()
        {
            return GetValue(FunctionCodes.MidCurrentDischarge);
        }

        /// <summary>
        /// 获取高档放电电流值
        /// </summary>
        /// <returns></returns>
        public float GetHighDischargeCurrent()
        {
            return GetValue(FunctionCodes.HighCurrentDischarge);
        }
    }
}
