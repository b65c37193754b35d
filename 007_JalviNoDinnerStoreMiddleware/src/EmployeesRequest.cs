/*
 * Request body for one employee record, adding fourteen string fields and two lists of
 * Models.PermissionsItem to the inherited RequestBase fields.
 */
using System.Collections.Generic;

namespace JalviNo.Dinner.Store.Middleware
{
    public class EmployeesRequest : RequestBase
    {
        public string id { get; set; }
        public string no { get; set; }
        public string  itemname { get; set; }
        public string xzbranch { get; set; }
        public string sfz { get; set; }
        public string  mobile { get; set; }
        public string zw { get; set; }
        public string cardno { get; set; }
        public string email { get; set; }
        public string  status { get; set; }
        public string remark { get; set; }
        public string role { get; set; }
        public string  userroleid { get; set; }
        public string  password { get; set; }
        /// <summary>
        /// item and branchitem share one element type, so only the property a caller fills tells
        /// the two lists apart.
        /// </summary>
        public List<Models.PermissionsItem> item { get; set; }
        public List<Models.PermissionsItem> branchitem { get; set; }
    }

}
