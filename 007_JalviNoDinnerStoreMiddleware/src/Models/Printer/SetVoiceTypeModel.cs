/*
 * Extends PrinterBase with a device number ("sn") and a voice type ("voiceType"). The voice type
 * is an int with no range check, so an unset value serializes as 0.
 */
using Newtonsoft.Json;

namespace JalviNo.Dinner.Store.Middleware.Models.Printer
{
    public class SetVoiceTypeModel: PrinterBase
    {
        private string sn;
        private int voiceType;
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

        [JsonProperty("voiceType")]
        public int VoiceType
        {
            get
            {
                return voiceType;
            }
            set
            {
                voiceType = value;
            }
        }
    }
}
