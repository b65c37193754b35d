/*
 * Maps integer status codes to named states; explicit values let stored numbers cast directly to
 * members.
 */
using Dapper.Contrib.Extensions;
using JalviNo.Dinner.Store;
using JalviNo.Dinner.Store.Middleware;
using JalviNo.Dinner.Store.Middleware.Models.JbDevices;
using JalviNo.Dinner.Store.Middleware.Repository;
using System.Data.Common;

namespace JalviNo.Dinner.Store.Middleware.Models.JbDevices
{
    public enum JbPStatusEnum
    {
        上线 = 0,
        正常 = 1,
        缺纸 = 2,
        其他异常 = 3,
        过热 = 4,
        开盖 = 5,
        /// <summary>
        /// Values 6 and 7 have no member, yet casting them still succeeds.
        /// </summary>
        暂停 = 8,
        打印中 = 9,
    }


}
