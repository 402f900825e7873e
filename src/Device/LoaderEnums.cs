namespace GallaNix.Device
{
    /// <summary>
    /// 电子负载开关状态
    /// </summary>
    public enum DeviceStatus
    {
        ON,
        OFF
    }

    /// <summary>
    /// 电子负载工作模式，MODE 0 至 4
    /// </summary>
    public enum LoaderRunMode
    {
        CC,
        CR,
        CV,
        CP,
        LED
    }

    /// <summary>
    /// 电子负载检测状态
    /// </summary>
    public enum SenseStatus
    {
        ON,
        OFF
    }

    /// <summary>
    /// 电子负载模式范围
    /// </summary>
    public enum LoaderLevel
    {
        LOW,
        HIGH
    }
}
