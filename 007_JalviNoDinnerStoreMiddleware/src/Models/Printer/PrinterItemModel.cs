/*
 * Holds one printer entry as four string properties whose Newtonsoft JSON keys are pinned to
 * lowercase names, so serialized output uses those keys regardless of C# property casing.
 */
using Dapper.Contrib.Extensions;
using Newtonsoft.Json;

namespace JalviNo.Dinner.Store.Middleware.Models.Printer
{
    public class PrinterItemModel
    {

        /// <summary>
        /// Each backing field takes any value unchanged, null included, since the setters do no
        /// checks.
        /// </summary>
        private string sn;
        [JsonProperty("sn")]
        public string Sn
        {
            get
            {
                return sn;
            }

            set
            {
                sn = value;
            }
        }

        private string name;
        [JsonProperty("name")]
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        private string cardno;
        [JsonProperty("cardno")]
        public string Cardno
        {
            get
            {
                return cardno;
            }

            set
            {
                cardno = value;
            }
        }

        /// <summary>
        /// Idcode maps to the "idcode" key both when reading and writing JSON.
        /// </summary>
        private string idcode;
        [JsonProperty("idcode")]
        public string Idcode
        {
            get
            {
                return idcode;
            }

            set
            {
                idcode = value;
            }
        }
    }
}
