/*
 * Defines three named compression levels, 1, 5 and 9, from lowest to highest.
 */
namespace EvleRen.Common
{
    /// <summary>
    /// 压缩级别
    /// </summary>
    public enum CompressLevel
    {
        Min = 1,
        Default = 5,
        Max = 9
    }
}
