using System.Collections.Generic;

namespace EVMETOR.Client.Common
{
    /// <summary>
    /// The POS client's own settings as the host sets them: its store, its database kind and the named settings
    /// (e.g. "PosMode").
    /// </summary>
    public class ClientConfig
    {
        private static readonly ClientConfig current = new ClientConfig();
        private readonly Dictionary<string, object> settings = new Dictionary<string, object>();

        public static ClientConfig Current
        {
            get { return current; }
        }

        public string BranchNo { get; set; }

        public bool IsSqlite { get; set; }

        public BranchInfo OwnerBranch { get; set; } = new BranchInfo();

        public object GetSetting(string name)
        {
            object value;
            return settings.TryGetValue(name, out value) ? value : null;
        }

        public void SetSetting(string name, object value)
        {
            settings[name] = value;
        }
    }
}
