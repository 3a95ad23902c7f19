namespace EvleRen.Data
{
    /// <summary>
    /// 功能层动态代理构造类
    /// </summary>
    public enum LayerType
    {
        /// <summary>
        /// The layer a dynamic proxy is built for.
        /// </summary>
        entityData, // DAL 代理 动态创建
        entityDAO,// BLL 代理 动态创建
        Tran,
        Rules,//RULE 规则代理 动态创建
        Facade
    };
}
