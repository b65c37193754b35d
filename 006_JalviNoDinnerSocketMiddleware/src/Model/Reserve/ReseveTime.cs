/*
 * Reservation time shapes: ReseveTime pairs one start time with a state, and ReseveTimeList groups
 * plain time strings under a business type code and name.
 */
using System.Collections.Generic;

namespace JalviNo.Dinner.SocketMiddleware.Model.Reserve
{
    public class ReseveTime    
    {
        public string ch_state { get; set; }
        public string begintime { get; set; }
    }

    public class ReseveTimeList
    {
        public string Bustype { get; set; }
        public string BustypeName { get; set; }
        public List<string> TimeList { get; set; }
    }
}
