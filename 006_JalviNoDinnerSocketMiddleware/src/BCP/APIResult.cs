namespace JALVINO.BCP
{
    /// <summary>
    /// The answer of every socket service method: State true means success, Code is the numeric result
    /// (the services parse it from the procedures' flags), Msg the message and Data the payload.
    /// </summary>
    public class APIResult
    {
        public bool State { get; set; }
        public int Code { get; set; }
        public string Msg { get; set; }
        public object Data { get; set; }
    }
}
