namespace JalviNo.Dinner.Store.Middleware.Models
{
    /// <summary>
    /// One chart series: its name and its data.
    /// </summary>
    public class bg<TName, TData>
    {
        public bg(TName name, TData data)
        {
            this.name = name;
            this.data = data;
        }

        public TName name { get; set; }
        public TData data { get; set; }
    }
}
