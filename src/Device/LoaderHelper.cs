/*
 * Drives an electronic load with semicolon-terminated text commands. Setters round values to three
 * decimals, format them with the invariant culture, and send them through
 * SerialPort.Write(string). That call adds no newline, does not take the query lock, and lets
 * exceptions propagate. Getters use QueryLine, which clears input, writes a line and reads one.
 * The reply goes to DataStandardize(3) or is compared with fixed strings, so a timed-out query
 * (null) gets the non-matching result in every comparison. LIMit commands set limit values, and
 * PRESet commands set per-mode preset values.
 */
using GallaNix.Extensions;

namespace GallaNix.Device
{
    public class LoaderHelper : ComBase
    {
        public LoaderHelper(string portName) : base(portName)
        {
            // DTR and RTS are asserted, and the 100 ms timeout replaces the base 50 ms for
            // QueryLine's ReadLine.
            this.DtrEnable = true;
            this.RtsEnable = true;
            this.ReadTimeout = 100;
        }
        #region 门限值
        public void SetMaxVoltage(double maxVoltage)
        {
            // FormattableString.Invariant keeps '.' as the decimal separator under any culture;
            // for example, 12.34567 sends "LIMit:VOLtage:HIGH 12.346;".
            this.Write(System.FormattableString.Invariant($"LIMit:VOLtage:HIGH {System.Math.Round(maxVoltage, 3)};"));
        }

        public double GetMaxVoltage()
        {
            // QueryLine returns null on a timeout or error, and that null is passed to
            // DataStandardize as is.
            var value = this.QueryLine("LIMit:VOLtage:HIGH?;");
            return value.DataStandardize(3);
        }

        public void SetMinVoltage(double minVoltage)
        {
            this.Write(System.FormattableString.Invariant($"LIMit:VOLtage:LOW {System.Math.Round(minVoltage, 3)};"));
        }

        public double GetMinVoltage()
        {
            var value = this.QueryLine("LIMit:VOLtage:LOW?;");
            return value.DataStandardize(3);
        }

        /// <summary>
        /// These are the CV preset pair, addressed by PRESet:CV and separate from the LIMit voltage
        /// values above.
        /// </summary>
        public void SetHighVoltage(double maxVoltage)
        {
            this.Write(System.FormattableString.Invariant($"PRESet:CV:HIGH {System.Math.Round(maxVoltage, 3)};"));
        }

        public double GetHighVoltage()
        {
            var value = this.QueryLine("PRESet:CV:HIGH?;");
            return value.DataStandardize(3);
        }

        public void SetLowVoltage(double minVoltage)
        {
            this.Write(System.FormattableString.Invariant($"PRESet:CV:LOW {System.Math.Round(minVoltage, 3)};"));
        }

        public double GetLowVoltage()
        {
            var value = this.QueryLine("PRESet:CV:LOW?;");
            return value.DataStandardize(3);
        }

        /// <summary>
        /// Current limits use the same rounding and query pattern as the voltage limits.
        /// </summary>
        public void SetMaxCurrent(double maxCurrent)
        {
            this.Write(System.FormattableString.Invariant($"LIMit:CURRent:HIGH {System.Math.Round(maxCurrent, 3)};"));
        }

        public double GetMaxCurrent()
        {
            var value = this.QueryLine("LIMit:CURRent:HIGH?;");
            return value.DataStandardize(3);
        }

        public void SetMinCurrent(double minCurrent)
        {
            this.Write(System.FormattableString.Invariant($"LIMit:CURRent:LOW {System.Math.Round(minCurrent, 3)};"));
        }

        public double GetMinCurrent()
        {
            var value = this.QueryLine("LIMit:CURRent:LOW?;");
            return value.DataStandardize(3);
        }


        /// <summary>
        /// This is the CC preset pair, high and low.
        /// </summary>
        public void SetHighCurrent(double highCurrent)
        {
            this.Write(System.FormattableString.Invariant($"PRESet:CC:HIGH {System.Math.Round(highCurrent, 3)};"));
        }

        public double GetHighCurrent()
        {
            var value = this.QueryLine("PRESet:CC:HIGH?;");
            return value.DataStandardize(3);
        }

        public void SetLowCurrent(double lowCurrent)
        {
            this.Write(System.FormattableString.Invariant($"PRESet:CC:LOW {System.Math.Round(lowCurrent, 3)};"));
        }

        public double GetLowCurrent()
        {
            var value = this.QueryLine("PRESet:CC:LOW?;");
            return value.DataStandardize(3);
        }

        /// <summary>
        /// This is the CR preset pair, rounded to three decimals like the others.
        /// </summary>
        public void SetHighRes(double highRes)
        {
            this.Write(System.FormattableString.Invariant($"PRESet:CR:HIGH {System.Math.Round(highRes, 3)};"));
        }

        public double GetHighRes()
        {
            var value = this.QueryLine("PRESet:CR:HIGH?;");
            return value.DataStandardize(3);
        }

        public void SetLowRes(double lowRes)
        {
            this.Write(System.FormattableString.Invariant($"PRESet:CR:LOW {System.Math.Round(lowRes, 3)};"));
        }

        public double GetLowRes()
        {
            var value = this.QueryLine("PRESet:CR:LOW?;");
            return value.DataStandardize(3);
        }

        /// <summary>
        /// Power limits use the same LIMit pattern.
        /// </summary>
        public void SetMaxPower(double maxPower)
        {
            this.Write(System.FormattableString.Invariant($"LIMit:POWer:HIGH {System.Math.Round(maxPower, 3)};"));
        }

        public double GetMaxPower()
        {
            var value = this.QueryLine("LIMit:POWer:HIGH?;");
            return value.DataStandardize(3);
        }

        public void SetMinPower(double minPower)
        {
            this.Write(System.FormattableString.Invariant($"LIMit:POWer:LOW {System.Math.Round(minPower, 3)};"));
        }

        public double GetMinPower()
        {
            var value = this.QueryLine("LIMit:POWer:LOW?;");
            return value.DataStandardize(3);
        }

        /// <summary>
        /// The CP preset pair completes the four preset groups: CV, CC, CR and CP.
        /// </summary>
        public void SetHighPower(double highPower)
        {
            this.Write(System.FormattableString.Invariant($"PRESet:CP:HIGH {System.Math.Round(highPower, 3)};"));
        }

        public double GetHighPower()
        {
            var value = this.QueryLine("PRESet:CP:HIGH?;");
            return value.DataStandardize(3);
        }

        public void SetLowPower(double lowPower)
        {
            this.Write(System.FormattableString.Invariant($"PRESet:CP:LOW {System.Math.Round(lowPower, 3)};"));
        }

        public double GetLowPower()
        {
            var value = this.QueryLine("PRESet:CP:LOW?;");
            return value.DataStandardize(3);
        }
        #endregion
        #region 控制参数
        /// <summary>
        /// 设置电子负载开关
        /// </summary>
        /// <param name="status"></param>
        public void SetLoadStatus(DeviceStatus status)
        {
            // Every status other than ON sends LOAD OFF.
            if (status == DeviceStatus.ON)
            {
                this.Write("LOAD ON;");
            }
            else
            {
                this.Write("LOAD OFF;");
            }
        }

        /// <summary>
        /// 获取电子负载开关状态
        /// </summary>
        /// <returns></returns>
        public DeviceStatus GetLoadStatus()
        {
            var value = this.QueryLine("LOAD?;");
            // Only the exact reply "ON" counts as on; null from a timeout reads as OFF.
            return value == "ON" ? DeviceStatus.ON : DeviceStatus.OFF;
        }

        /// <summary>
        /// 设置电子负载工作模式
        /// </summary>
        /// <param name="mode"></param>
        public void SetLoadMode(LoaderRunMode mode)
        {
            // Mode numbers are CC 0, CR 1, CV 2 and CP 3; every other mode value sends 4.
            switch (mode)
            {
                case LoaderRunMode.CC:
                    this.Write("MODE 0;");
                    break;
                case LoaderRunMode.CR:
                    this.Write("MODE 1;");
                    break;
                case LoaderRunMode.CV:
                    this.Write("MODE 2;");
                    break;
                case LoaderRunMode.CP:
                    this.Write("MODE 3;");
                    break;
                default:
                    this.Write("MODE 4;");
                    break;
            }
        }

        /// <summary>
        /// 获取电子负载工作模式
        /// </summary>
        /// <returns></returns>
        public LoaderRunMode GetLoadMode()
        {
            var value = this.QueryLine("MODE?;");
            switch (value)
            {
                case "0":
                    return LoaderRunMode.CC;
                case "1":
                    return LoaderRunMode.CR;
                case "2":
                    return LoaderRunMode.CV;
                case "3":
                    return LoaderRunMode.CP;
                default:
                    // "4", any unknown reply and null all read as LED, so a timeout looks like LED
                    // mode.
                    return LoaderRunMode.LED;
            }
        }

        /// <summary>
        /// 设置电子负载预算状态
        /// </summary>
        /// <param name="isON"></param>
        public void SetPresetStatus(bool isON)
        {
            // true sends PRESet ON; false sends PRESet OFF.
            if (isON)
            {
                this.Write("PRESet ON;");
            }
            else
            {
                this.Write("PRESet OFF;");
            }
        }

        /// <summary>
        /// 获取电子负载预算状态
        /// </summary>
        /// <returns></returns>
        public bool GetPresetStatus()
        {
            var value = this.QueryLine("PRESet?;");
            return value == "ON";
        }

        /// <summary>
        /// 设置电子负载检测状态
        /// </summary>
        /// <param name="status"></param>
        public void SetSenseStatus(SenseStatus status)
        {
            // Only ON and OFF send a command; any other value sends nothing.
            switch (status)
            {
                case SenseStatus.ON:
                    this.Write("SENSe ON;");
                    break;
                case SenseStatus.OFF:
                    this.Write("SENSe OFF;");
                    break;
            }
        }

        /// <summary>
        /// 获取电子负载检测状态
        /// </summary>
        /// <returns></returns>
        public bool GetSenseStatus()
        {
            // Returns a bool rather than a SenseStatus: true only for the reply "ON".
            var value = this.QueryLine("SENSe?;");
            return value == "ON";
        }

        #endregion
        /// <summary>
        /// 设置电子负载模式范围
        /// </summary>
        /// <param name="level"></param>
        public void SetLoadLevel(LoaderLevel level)
        {
            // Every level other than LOW sends LEVel HIGH.
            if (level == LoaderLevel.LOW)
            {
                this.Write("LEVel LOW;");
            }
            else
            {
                this.Write("LEVel HIGH;");
            }
        }

        /// <summary>
        /// 获取电子负载模式范围
        /// </summary>
        /// <returns></returns>
        public LoaderLevel GetLoadLevel()
        {
            var value = this.QueryLine("LEVel?;");
            // Only "HIGH" reads as HIGH; null and anything else read as LOW.
            return value == "HIGH" ? LoaderLevel.HIGH : LoaderLevel.LOW;
        }

        public bool ClearError()
        {
            // CLR is sent without waiting for a reply. QueryLine then clears input before asking
            // ERRor?, and success means the reply is exactly "0".
            this.Write("CLR;");
            var value = this.QueryLine("ERRor?;");
            return value == "0";
        }

        #region 控制命令
        public string GetName()
        {
            // Returns the trimmed reply line, or null on a timeout.
            return this.QueryLine("NAME?;");
        }

        public void Reset()
        {
            // Reset, Remote and Local only send; no reply is read.
            this.Write("*RST;");
        }

        public void Remote()
        {
            this.Write("REMOTE;");
        }

        public void Local()
        {
            this.Write("LOCAL;");
        }
        #endregion
        #region 测量
        /// <summary>
        /// 获取实际电压
        /// </summary>
        /// <returns></returns>
        public double GetRealVoltage()
        {
            // Each measurement is one query whose reply is parsed with three decimals.
            var value = this.QueryLine("MEASure:VOLTage?;");
            return value.DataStandardize(3);
        }

        /// <summary>
        /// 获取实际电流
        /// </summary>
        /// <returns></returns>
        public double GetRealCurrent()
        {
            var value = this.QueryLine("MEASure:CURRent?;");
            return value.DataStandardize(3);
        }

        /// <summary>
        /// 获取实际功率
        /// </summary>
        /// <returns></returns>
        public double GetRealPower()
        {
            var value = this.QueryLine("MEASure:POWer?;");
            return value.DataStandardize(3);
        }

        /// <summary>
        /// 返回实际电压电流
        /// </summary>
        /// <returns></returns>
        public double[] GetRealVC()
        {
            // The reply must hold exactly two comma-separated fields. For example, "12.000,1.500"
            // gives "12.000" and "1.500", each passed through DataStandardize(3); any other field
            // count returns null.
            var value = this.QueryLine("MEASure:VC?;");
            if (string.IsNullOrEmpty(value)) return null;
            var values = value.Split(',');
            if (values == null || values.Length != 2) return null;
            var realData = new double[2];
            realData[0] = values[0].DataStandardize(3);
            realData[1] = values[1].DataStandardize(3);
            return realData;
        }
        #endregion
        #region 消息存储
        /// <summary>
        /// 保存SS234序列X设置为序列Y
        /// </summary>
        /// <param name="m"></param>
        /// <param name="n"></param>
        public void Store(int m, int n)
        {
            // Sent without reading a reply; m and n are plain integers.
            this.Write($"STORe {m},{n};");
        }


        /// <summary>
        /// 调用SS234序列X设置为序列Y
        /// </summary>
        /// <param name="m"></param>
        /// <param name="n"></param>
        public double ReCall(int m, int n)
        {
            // Unlike Store, this goes through QueryLine, so it waits for one reply line and parses
            // it as a number.
            var value = this.QueryLine($"RECall {m},{n};");
            return value.DataStandardize(3);
        }
        #endregion
    }
}
