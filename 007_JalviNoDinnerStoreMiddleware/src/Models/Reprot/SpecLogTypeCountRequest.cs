/*
 * Adds no members of its own to BaseReportRequest.
 */
namespace JalviNo.Dinner.Store.Middleware.Models.Reprot
{
    public class SpecLogTypeCountRequest: BaseReportRequest
    {
    }
}
