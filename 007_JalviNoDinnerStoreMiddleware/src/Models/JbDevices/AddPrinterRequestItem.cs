/*
 * Plain data classes that Newtonsoft.Json converts to and from JSON bodies for printer requests.
 * Each public property only reads or writes its private field, and the JsonProperty attribute sets
 * the key used on the wire. AddPrinterRequestItem uses keys that match its property names in
 * lowercase. The two RestRequestJb subclasses send the serial under "deviceID" and the name under
 * "devName", so the same printer data takes a different JSON shape depending on which class is
 * filled.
 */
using Newtonsoft.Json;
using JalviNo.Dinner.Store.Middleware.Models.Printer;

namespace JalviNo.Dinner.Store.Middleware.Models.JbDevices
{
    /// <summary>
    /// Serializes to the keys sn, name, cardno and idcode; any property left unset keeps the string
    /// default of null.
    /// </summary>
    public class AddPrinterRequestItem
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

    /// <summary>
    /// Renaming Sn or Name in C# leaves the JSON unchanged, because the keys come from the
    /// attributes ("deviceID", "devName"), not from the property names.
    /// </summary>
    public class AddPrinterRequestJb:RestRequestJb
    {
        
        string sn;
        string name;
        string grpID;
        [JsonProperty("deviceID")]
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
        [JsonProperty("devName")]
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
        [JsonProperty("grpID")]
        public string GrpID
        {
            get
            {
                return grpID;
            }

            set
            {
                grpID = value;
            }
        }
    }


    /// <summary>
    /// Holds the same three keys as AddPrinterRequestJb plus voiceType, volume and all. These ints
    /// cannot be null, so a caller that sets none of them still has 0 in each.
    /// </summary>
    public class SetPrinterRequestJb : RestRequestJb
    {

        string sn;
        string name;
        string grpID;
        [JsonProperty("deviceID")]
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
        [JsonProperty("devName")]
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
        [JsonProperty("grpID")]
        public string GrpID
        {
            get
            {
                return grpID;
            }

            set
            {
                grpID = value;
            }
        }
        [JsonProperty("voiceType")]
        public int VoiceType { get; set; }
        [JsonProperty("volume")]
        public int Volume { get; set; }
        [JsonProperty("all")]
        public int All { get; set; }
    }
}
