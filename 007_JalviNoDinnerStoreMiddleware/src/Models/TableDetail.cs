/*
 * Table snapshot: name, area, seat and use state as text, plus a decimal cost and an integer
 * count.
 */
namespace JalviNo.Dinner.Store.Middleware.Models
{
    public class TableDetail
    {
        public string TableName { get; set; }

        public string TableArea { get; set; }

        public string TableSeat { get; set; }

        public string TableUseState { get; set; }

        public decimal TableCost { get; set; }

        public int TableOperPreson { get; set; }

    }
}
