/*
 * Response envelope for web calls. ToString serializes it with Json.NET, and CacheKeys is left out
 * of that output.
 */
namespace JalviNo.Dinner.Store.Middleware.Models
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class WebResponseModel
    {
        /// <summary>
        /// Starts as true, so a new instance reports success until Success is set to false.
        /// </summary>
        private bool _sucess = true;

        public bool Success
        {
            get
            {
                return this._sucess;
            }
            set
            {
                this._sucess = value;
            }
        }

        public string Message { get; set; }

        public object Data { get; set; }

        public int Code { get; set; }

        public int TotalNum { get; set; }

        /// <summary>
        /// JsonIgnore keeps the cache key list out of the JSON produced by ToString.
        /// </summary>
        [JsonIgnore]
        public IList<string> CacheKeys { get; set; }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
