/*
 * Defines two enums whose members carry explicit consecutive integer values starting at zero.
 */
namespace EvleRen.Data
{
    public enum SqlType
    {
        /// <summary>
        /// Explicit values keep each member's integer fixed even if members are reordered.
        /// </summary>
        insertSQL = 0x0,
        updateSQL = 0x1,
        deleteSQL = 0x2,
        selectByKey = 0x3,
        selectSimple = 0x4,
        selectByParent = 0x5,
        deleteByParent = 0x6
    }

    public enum TableType
    {
        Main = 0x0,
        Child = 0x1,
        Ref = 0x2
    }
}
