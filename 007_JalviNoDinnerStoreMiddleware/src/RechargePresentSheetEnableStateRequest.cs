/*
 * Request body adding string enableState, sheetId and doType to RequestBase, whose own DoType
 * differs only in case.
 */
namespace JalviNo.Dinner.Store.Middleware
{
    public class RechargePresentSheetEnableStateRequest : RequestBase
    {
        public string enableState { get; set; }
        public string sheetId { get; set; }
        public string doType { get; set; }
    }
}
