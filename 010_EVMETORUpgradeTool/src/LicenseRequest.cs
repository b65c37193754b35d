/*
 * Declares constants and plain data classes with no behaviour: product numbers, request-type
 * numbers, result codes, a request record and an info/signature pair.
 */
using EVMETOR.UpgradeTool.Common;

namespace EVMETOR.UpgradeTool
{
    public class ProductConst
    {
        /// <summary>
        /// The values are not consecutive (59, 80, 82, 83, 86, 87, 88), so they cannot be used as
        /// array indexes or as a range.
        /// </summary>
        public const int PROCUDTID_ESHOPMY6 = 59;
        public const int PROCUDTID_ESHOPFS5 = 80;
        public const int PROCUDTID_ESHOPFS4 = 82;
        public const int PROCUDTID_ESHOP4 = 83;
        public const int PROCUDTID_BEAUTY5 = 86;
        public const int PROCUDTID_ESHOP5 = 87;
        public const int PROCUDTID_WEIGHT5 = 88;
    }

    /// <summary>
    /// Every member is a settable property with no checks. Any int is accepted for RequId,
    /// ProductId and Flag, and strings may be null.
    /// </summary>
    public class LicenseRequest
    {
        public int RequId { get; set; }
        public int ProductId { get; set; }
        public string DbName { get; set; }
        public string SysGuid { get; set; }
        public string BranchNo { get; set; }
        public int Flag { get; set; }
        public string OperId { get; set; }
        public string Data { get; set; }
    }
        public class LicenseRequestId
    {
        /// <summary>
        /// These are static readonly, not const. They cannot be used as switch case labels, and
        /// their values are read at run time rather than copied into calling code. The numbering
        /// skips 15 to 19 and 28.
        /// </summary>
        public static readonly int iRequestLogin = 1;
        public static readonly int iRequestLogout = 2;
        public static readonly int iRequestDongleInfo = 3;
        public static readonly int iRequestDelay = 4;
        public static readonly int iRequestRegistered = 5;
        public static readonly int iRequestPrint = 6;
        public static readonly int iRequestRefresh = 7;
        public static readonly int iRequestGrantInfo = 8;
        public static readonly int iRequestOnLine = 9;
        public static readonly int iRequestVersion = 10;
        public static readonly int iRequestForciblyOut = 11;
        public static readonly int iRequestLoginV2 = 12;
        public static readonly int iRequestOnLineV2 = 13;
        public static readonly int iRequestGrantInfoV2 = 14;
        public static readonly int iRequestEncryptAmount = 20;
        public static readonly int iRequestDecryptAmount = 21;
        public static readonly int iRequestEncryptString = 22;
        public static readonly int iRequestDecryptString = 23;
        public static readonly int iRequestPbEncryptString = 24;
        public static readonly int iRequestPbDecryptString = 25;
        public static readonly int iRequestCheckFunValue = 26;
        public static readonly int iRequestCheckFunValueV2 = 27;
        public static readonly int iRequestCheckFaceRecognition = 29; //摄像头伪群控人像识别
        public static readonly int iRequestCheckFaceRecognitionV2 = 30;
    }
    public class Codes
    {
        /// <summary>
        /// SUCCESS is 0, and the two failure levels are 1 and 2. They are also static readonly, so
        /// the same switch-label rule applies.
        /// </summary>
        public static readonly int SUCCESS = 0;
        public static readonly int FAILED = 1;         
        public static readonly int FAILEDLEVEL2 = 2;
    }

    /// <summary>
    /// Pairs a text with its signature as two plain strings. Nothing here checks one against the
    /// other.
    /// </summary>
    public class SignInfo
    {
        public string Info { get; set; }
        public string Sign { get; set; }
    }
}
