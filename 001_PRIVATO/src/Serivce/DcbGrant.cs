/*
 * Holds one tenant's data as a plain object: a numeric ID, a code string, and an optional integer
 * valid-date value.
 */
using EVMETOR.Core;
using System.Windows.Forms;
using PRIVATO.ServiceModel;
using PRIVATO.Model;
using EVMETOR.Client.Common;

namespace PRIVATO.Serivce
{
    public class DcbGrant
    {
        //TEN01商户表自编码
        //tenant_id
        public long TenantId { get; set; }
        //TEN01商户表商户号
        //tenant_code
        public string TenantCode { get; set; }
        //TEN01商户表发券至餐厅时间
        //wkb_valid_date
        public int? wkbValidDate { get; set; }
    }
}
