using System.Collections.Generic;
using JALVINO.BCP;
using JalviNo.Dinner.SocketMiddleware.Model;

namespace JalviNo.Dinner.SocketMiddleware.Interface
{
    /// <summary>
    /// Contract for headquarters configuration, franchise store details and helper login data, plus
    /// the helpers that encrypt and decrypt amounts and text.
    /// </summary>
    public interface IWctConfigService : ISocketServiceBase
    {
        /// <summary>
        /// 保存加盟门店信息
        /// </summary>
        /// <param name="shopid"></param>
        /// <param name="franchiseesNo"></param>
        /// <param name="phoneno"></param>
        /// <param name="password"></param>
        void SaveFranchiseesInfoToDB(string shopid, string franchiseesNo, string phoneno, string password);

        /// <summary>
        /// 查询加盟门店信息
        /// </summary>
        /// <returns></returns>
        List<Franchisees> GetFranchisees();

        /// <summary>
        /// 获取总部配置信息，包括分布式事务的配置
        /// </summary>
        WctConfig GetWCTConfig();
        /// <summary>
        /// Saves the configuration model returned by GetWCTConfig.
        /// </summary>
        void SaveWctConfigToDB(WctConfig cfg);
        /// <summary>
        /// Turns a decimal amount into a string. AmountDecrypt takes that string back to a decimal.
        /// </summary>
        string AmountEncrypt(decimal amt);
        /// <summary>
        /// Reverses AmountEncrypt. Only strings produced by AmountEncrypt should be passed here.
        /// </summary>
        decimal AmountDecrypt(string str);
        /// <summary>
        /// Encrypts text. No decrypt counterpart is declared in this contract.
        /// </summary>
        string TextEncrypt(string text);
        /// <summary>
        /// 清空登录数据
        /// </summary>
        void ClearHelperAccount();
        /// <summary>
        /// 保存登录模式
        /// </summary>
        void SaveHelperMode(string mode);
        /// <summary>
        /// 保存登录账号
        /// </summary>
        /// <param name="account"></param>
        /// <param name="password"></param>
        /// <param name="shopId"></param>
        void SaveHelperAccount(string account, string password, string shopId);
    }
}
