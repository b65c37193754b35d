/*
 * Carries a printer's sn, name, idcode and cardno as strings on a PrinterBase subclass, under the
 * same JSON keys that AddPrinterRequestItem uses.
 */
using Newtonsoft.Json;

namespace JalviNo.Dinner.Store.Middleware.Models.Printer
{
    public class UpdPrinterModel:PrinterBase
    {
        string sn;
        string name;
        string idcode;
        string cardno;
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

        /// <summary>
        /// Each property touches only its own backing field, so the JsonProperty key is the sole
        /// link between the C# name and the wire format.
        /// </summary>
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
    }
}
