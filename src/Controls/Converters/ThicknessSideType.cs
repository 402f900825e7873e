/*
 * Selects one side of a margin, from Left to Bottom, or None.
 */
namespace GallaNix.Controls.Converters
{
    /// <summary>
    /// 边距方向
    /// </summary>
    public enum ThicknessSideType
    {
        None,
        Left,
        Top,
        Right,
        Bottom
    }
}
