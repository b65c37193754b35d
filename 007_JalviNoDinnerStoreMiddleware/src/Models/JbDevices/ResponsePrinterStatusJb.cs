/*
 * Maps a device status reply by extending ObjectRestResponse<string> with a "statusList" array.
 * Each element of that array becomes one statusList object holding a device ID, online and status
 * codes, an out-time string and a print count.
 */
using Newtonsoft.Json;
using JalviNo.Dinner.Store.Middleware.Models.Printer;
using System.Collections.Generic;

namespace JalviNo.Dinner.Store.Middleware.Models.JbDevices
{
    public class ResponsePrinterStatusJb : ObjectRestResponse<string>
    {
        private List<statusList> _StatusList;

        /// <summary>
        /// This stays null when the reply has no "statusList" key, so check it before iterating.
        /// </summary>
        [JsonProperty("statusList")]
        public List<statusList> StatusList
        {
            get { return _StatusList; }
            set { _StatusList = value; }
        }
    }

    

    /// <summary>
    /// One entry per device in the reply. The numeric codes are kept as plain ints and are not
    /// interpreted here.
    /// </summary>
    public class statusList
    {
        private string deviceID;
        private int online;
        private int status;
        private string outtime;
        private int printnum;

        [JsonProperty("deviceID")]
        public string DeviceID
        {
            get { return deviceID; }
            set { deviceID = value; }
        }

        [JsonProperty("online")]
        public int Online
        {
            get { return online; }
            set { online = value; }
        }

        [JsonProperty("status")]
        public int Status
        {
            get { return status; }
            set { status = value; }
        }

        [JsonProperty("outtime")]
        public string Outtime
        {
            get { return outtime; }
            set { outtime = value; }
        }


        [JsonProperty("printnum")]
        public int Printnum
        {
            get { return printnum; }
            set { printnum = value; }
        }
    }
}
