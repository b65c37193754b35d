namespace EVMETOR.Client.Common
{
    /// <summary>The store the POS client belongs to.</summary>
    public class BranchInfo
    {
        public string VchCompany { get; set; }
    }
}
