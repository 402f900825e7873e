using System;
using System.Globalization;
using GallaNix.Extensions;

namespace GallaNix.Device
{
    /// <summary>
    /// 程控电源
    /// </summary>
    public class PowerHelper : ComBase
    {
        /// <summary>
        /// The locks are static, so set and get calls are serialized across every power supply
        /// instance, not just per port. Sets and gets use separate locks and can still interleave
        /// with each other.
        /// </summary>
        private static readonly object setLock = new object();
        private static readonly object getLock = new object();

        public PowerHelper(string portName) : base(portName)
        {
            DtrEnable = true;
            RtsEnable = true;
            // Replies to text queries are expected within 100 ms.
            ReadTimeout = 100;
        }

        /// <summary>
        /// 打开串口
        /// </summary>
        /// <param name="portName"></param>
        /// <returns></returns>
        public override bool Open(string portName)
        {
            return base.Open(portName);
        }

        /// <summary>
        /// 测量用户设备
        /// </summary>
        /// <param name="name"></param>
        private string MeasureValues(string name)
        {
            // MEAS queries return the measured output, unlike the bare queries, which return the
            // programmed setpoint.
            return QueryLine("MEAS:" + name + "?");
        }

        /// <summary>
        /// 设置用户设备
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        private void SetValues(string name, string value)
        {
            lock (setLock)
            {
                // A pause before each command leaves the supply time to finish the previous one.
                System.Threading.Thread.Sleep(50);
                WriteLine(name + " " + value);
            }
        }

        /// <summary>
        /// 查询用户设备
        /// </summary>
        /// <param name="paramName"></param>
        /// <returns></returns>
        private string GetValues(string paramName)
        {
            lock (getLock)
            {
                System.Threading.Thread.Sleep(20);
                return QueryLine(paramName + "?");
            }
        }

        /// <summary>
        /// 操作本机和网口的切换
        /// </summary>
        public void SetRWLockMode()
        {
            // Remote lock mode stops the supply's front panel from being used while the program
            // controls it. SetLOCalMode hands control back to the panel.
            WriteLine("SYST:RWL");
        }

        /// <summary>
        /// 设置电源为本地模式，连接本机设备
        /// </summary>
        public void SetLOCalMode()
        {
            WriteLine("SYST:LOC");
        }

        /// <summary>
        /// 蜂鸣器
        /// </summary>
        public void Beep()
        {
            WriteLine("SYST:BEEP");
        }

        /// <summary>
        /// 开启电源
        /// </summary>
        public void SetOutputON()
        {
            SetValues("OUTP", "1");
        }

        /// <summary>
        /// 关闭电源
        /// </summary>
        public void SetOutputOFF()
        {
            SetValues("OUTP", "0");
        }

        /// <summary>
        /// 清除异常
        /// </summary>
        public void ClearError()
        {
            WriteLine("*CLS");
        }

        /// <summary>
        /// 设定电压值
        /// </summary>
        /// <returns></returns>
        public void SetVoltage(double value)
        {
            // The value is rounded to 3 decimals before being formatted. ToString uses the invariant
            // culture, so the decimal separator is always a point, whatever the system locale.
            SetValues("VOLT", Math.Round(value, 3).ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// 设定电压值
        /// </summary>
        /// <returns></returns>
        public double GetVoltage()
        {
            return GetValues("VOLT").DataStandardize(3);
        }

        /// <summary>
        /// 真实电压的值
        /// </summary>
        /// <returns></returns>
        public double GetRealVoltage()
        {
            return MeasureValues("VOLT").DataStandardize(3);
        }

        /// <summary>
        /// 设置过压保护的值
        /// </summary>
        public void SetMaxVoltage(double value, string unit = "V")
        {
            // A unit suffix is appended with no space, so 12.5 becomes "12.5V".
            SetValues("VOLT:PROT", FormattableString.Invariant($"{Math.Round(value, 3)}{unit}"));
        }

        /// <summary>
        /// 获取过压保护的值
        /// </summary>
        public double GetMaxVoltage()
        {
            return GetValues("VOLT:PROT").DataStandardize(3);
        }

        /// <summary>
        /// 设定电流值
        /// </summary>
        /// <returns></returns>
        public void SetCurrent(double value)
        {
            SetValues("CURR", Math.Round(value, 3).ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// 设定电流值
        /// </summary>
        /// <returns></returns>
        public double GetCurrent()
        {
            return GetValues("CURR").DataStandardize(3);
        }

        /// <summary>
        /// 获取真实电流值
        /// </summary>
        /// <returns></returns>
        public double GetRealCurrent()
        {
            return MeasureValues("CURR").DataStandardize(3);
        }

        /// <summary>
        /// 设置过流保护
        /// </summary>
        public void SetMaxCurrent(double value)
        {
            SetValues("CURR:PROT", Math.Round(value, 3).ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// 获取过流保护
        /// </summary>
        public double GetMaxCurrent()
        {
            return GetValues("CURR:PROT").DataStandardize(3);
        }

    }
}
