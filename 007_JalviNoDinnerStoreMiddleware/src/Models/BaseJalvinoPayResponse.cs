/*
 * Response envelope with an openid, a JalvinoPayReturnCode, a message and a data string, each a
 * plain property over a private field.
 */
using Newtonsoft.Json;

namespace JalviNo.Dinner.Store.Middleware.Models
{
    public class BaseJalvinoPayResponse
    {
        private string m_openid;
        private JalvinoPayReturnCode m_return_code;
        private string m_return_msg;
        private string m_data;

        public BaseJalvinoPayResponse()
        { }

        public string openid
        {
            get { return m_openid; }
            set { m_openid = value; }
        }

        public JalvinoPayReturnCode return_code
        {
            get { return m_return_code; }
            set { m_return_code = value; }
        }

        public string return_msg
        {
            get { return m_return_msg; }
            set { m_return_msg = value; }
        }

        /// <summary>
        /// data is a plain string, so any structured payload in it needs a second deserialization,
        /// for example with ToObject&lt;T&gt;.
        /// </summary>
        public string data
        {
            get { return m_data; }
            set { m_data = value; }
        }
    }
}
