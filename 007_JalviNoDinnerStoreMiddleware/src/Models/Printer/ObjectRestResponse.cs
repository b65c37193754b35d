/*
 * Data shapes for JSON replies and logs. They include a generic envelope holding a code, a
 * message, a typed payload, an execution time and an optional per-device status list; the device
 * status entry; printed and waiting counts; and a log record. JsonProperty attributes fix every
 * key except in YunxStoreLogDto, which is serialized under its property names.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace JalviNo.Dinner.Store.Middleware.Models.Printer
{
    public class ObjectRestResponse<T>
    {
        public static readonly String REST_RESPONSE_OK = "ok";
        private int code;
        private String msg;
        private T data;

        private long serverExecutedTime;

        /// <summary>
        /// A new envelope starts as code 0 with msg "ok" from REST_RESPONSE_OK. Data and
        /// ServerExecutedTime keep their type defaults until set.
        /// </summary>
        public ObjectRestResponse()
        {
            code = 0;
            msg = REST_RESPONSE_OK;
        }

        [JsonProperty("code")]
        public int Code { get { return code; } set { code = value; } }

        [JsonProperty("msg")]
        public String Msg { get { return msg; } set { msg = value; } }

        [JsonProperty("data")]
        public T Data { get { return data; } set { data = value; } }

        [JsonProperty("serverExecutedTime")]
        public long ServerExecutedTime { get { return serverExecutedTime; } set { serverExecutedTime = value; } }

        /// <summary>
        /// StatusList stays null unless assigned, so readers must check for null before iterating.
        /// </summary>
        [JsonProperty("statusList")]
        public List<DeviceInfo> StatusList { get; set; } = null;
    }

    public class DeviceInfo
    {
        [JsonProperty("deviceID")]
        public string DeviceID { get; set; }

        [JsonProperty("online")]
        public int Online { get; set; }

        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("outtime")]
        public string OutTime { get; set; }

        [JsonProperty("printnum")]
        public int PrintNum { get; set; }
    }

    public class OrderStatisResult
    {
        private int printed;
        private int waiting;
        [JsonProperty("printed")]
        public int Printed { get { return printed; } set { printed = value; } }

        [JsonProperty("waiting")]
        public int Waiting { get { return waiting; } set { waiting = value; } }
    }

    public class YunxStoreLogDto
    {
        public long DeviceId { get; set; }
        public string Sn { get; set; }
        public string Memo { get; set; }
        public string OrderId { get; set; }
        public int Status { get; set; }
        public int OptType { get; set; }
        public string PrintId { get; set; }
    }
}
