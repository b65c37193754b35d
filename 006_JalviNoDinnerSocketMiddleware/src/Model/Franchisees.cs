namespace JalviNo.Dinner.SocketMiddleware.Model
{
    /// <summary>
    /// 加盟商: the franchisee a store belongs to ("00" stands for a company-owned store).
    /// </summary>
    public class Franchisees
    {
        public string FranchiseesNo { get; set; }
        public string FranchiseesName { get; set; }
        public string MemberTypeEx { get; set; }
    }
}
