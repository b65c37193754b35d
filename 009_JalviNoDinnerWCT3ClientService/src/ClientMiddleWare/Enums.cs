namespace JalviNo.Dinner.WCT3.ClientMiddleWare
{
    /// <summary>
    /// 运营模式: the numbers are the account's ProductType ("0", "1", "2").
    /// </summary>
    public enum OperatingMode
    {
        微餐厅3_0 = 0,
        审记送 = 1,
        堂食 = 2
    }

    /// <summary>
    /// The POS product the helper serves (SetProduct maps each to its helper code).
    /// </summary>
    public enum ProductCode
    {
        食通天8,
        星食客3,
        美食广场5,
        汇食客9,
        商旗10
    }

    public enum ClientDBType
    {
        SqlServer
    }
}
