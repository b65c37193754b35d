/*
 * Holds the one process-wide SpContext. Its SParam is set by MainLib.Init and read by handWrite to
 * check that Init ran, and GetMcContext returns that shared instance.
 */
namespace handwritelib
{
    /// <summary>
    /// 系统运行时的全局参数
    /// </summary>
    public class SpContext
    {
        private static SpContext _mcContext = new SpContext();

        private SpContext()
        { }


        internal static SpContext GetMcContext()
        {
            if (_mcContext == null)
            {
                _mcContext = new SpContext();
            }
            return _mcContext;
        }


        GParm _GParm;
        internal GParm SParam
        {
            get
            {
                return _GParm;
            }
            set
            {
                _GParm = value;
            }
        }
    }
}
