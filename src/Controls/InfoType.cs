/*
 * Four notice kinds for a prompt box; Success is 0, the default.
 */
namespace GallaNix.Controls
{
    /// <summary>
    /// 提示框类型
    /// </summary>
    public enum InfoType
    {
        Success,
        Info,
        Warning,
        Error
    }
}
