/*
 * Query request adding a sheetName filter string to the RequestBase fields.
 */
namespace JalviNo.Dinner.Store.Middleware
{
    public class RechargePresentSheetQueryReq: RequestBase
    {
        public string sheetName { get; set; }
    }
}
