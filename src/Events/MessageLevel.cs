/*
 * Three message levels; Info is 0 and the default, Error is 2.
 */
namespace GallaNix.Events;

/// <summary>消息级别</summary>
public enum MessageLevel
{
    Info,
    Warning,
    Error
}
