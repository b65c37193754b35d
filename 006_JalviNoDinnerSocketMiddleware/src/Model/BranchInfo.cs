namespace JalviNo.Dinner.SocketMiddleware.Model
{
    /// <summary>
    /// 门店信息 of the store database.
    /// </summary>
    public class BranchInfo
    {
        public string branch_no { get; set; }
        public string branch_name { get; set; }
    }
}
