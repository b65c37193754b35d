/*
 * Exports restaurant base data from DishService into fixed-width text files in a TXT folder under
 * the application base directory. The data covers company name, categories, customer requirements,
 * dishes, set meals, recommended dishes, tables and return reasons. DownloadText runs the writers
 * in a fixed order and collects their messages in a shared list, which goes to the log after all
 * writers finish; it then calls DCBService.SaveIdMapping. The category and requirement writers
 * renumber source codes and record each pair in DCBService.IDMappingList under "lb" and "zf", and
 * the dish writer looks those numbers up, so both must run before it. Field widths are checked
 * with GetByteCount rather than Length, so fields are sized as that helper counts them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EVMETOR.Core;
using System.IO;
using System.Windows.Forms;
using PRIVATO.Model;
using System.Data;
using EVMETOR.Client.Common;
using EVMETOR.Middleware;
using PRIVATO.Business;

namespace PRIVATO.Serivce
{
    /// <summary>
    /// 下载TXT
    /// </summary>
    public class DowloadTxtService
    {
        #region 属性

        /// <summary>
        /// Output folder for every generated file. The static constructor creates it when missing,
        /// so the writers open files in it without checking.
        /// </summary>
        private static readonly string m_TXTPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\TXT";
        private static readonly DowloadTxtService m_downloadService = null;

        /// <summary>
        /// Runs once, before the class is first used: it builds the shared instance returned by
        /// Instance and ensures the output folder exists.
        /// </summary>
        static DowloadTxtService()
        {
            m_downloadService = new DowloadTxtService();

            var txtPath = m_TXTPath;
            if (!Directory.Exists(txtPath))
            {
                Directory.CreateDirectory(txtPath);
            }
        }

        /// <summary>
        /// Messages from one DownloadText run. Each writer appends to it, and it is flushed to the
        /// log only at the end of DownloadText.
        /// </summary>
        private List<String> m_logList = new List<String>(){};
        #endregion

        public static DowloadTxtService Instance
        {
            get
            {
                return m_downloadService;
            }
        }

        /// <summary>
        /// 下载全部TXT资料
        /// </summary>
        public void DownloadText()
        {
            try
            {
                // Cleared first so that the log receives only this run's messages.
                m_logList.Clear();
                DownloadCompanyName();
                // The category and requirement writers must run before DownloadItem. They rebuild
                // the "lb" and "zf" entries in DCBService.IDMappingList, which DownloadItem
                // resolves codes against.
                DownloadCategory();
                DownloadFlavor();
                DownloadItem();
                DownloadItemPackage();
                DownloadRecommend();
                DownloadDesk();  //下载桌台资料
                DownloadBackReason();  //下载退菜理由资料
                // Called after every writer, so it sees the mapping entries built during this run.
                DCBService.SaveIdMapping();
                //将日志写LOG里
                m_logList.ForEach(
                    x => Logger.LogPRIVATO(x)
                   );
            }
            catch (Exception ex)
            {
                // An exception that escapes a writer ends the run here. The remaining writers are
                // skipped, and the collected messages are not written, because the ForEach above
                // is never reached.
                Logger.LogPRIVATO(string.Format("DownloadText 下载数据出错:{0}", ex.ToString()));
            }
        }

        /// <summary>
        /// 下载酒店名称
        /// </summary>
        private void DownloadCompanyName()
        {
            // FileMode.Create truncates an existing file, so each run replaces the previous output
            // rather than appending to it.
            FileStream fs = null;
            StreamWriter sw = null;
            try
            {
                fs = new FileStream(string.Format(@"{0}\{1}", m_TXTPath, "酒店名称.TXT"), FileMode.Create, FileAccess.Write);
                sw = new StreamWriter(fs, Encoding.Default);
                var companyName = ClientConfig.Current.OwnerBranch.VchCompany;
                // The file holds one line: the company name cut by GetSubStr to 20. The same cut
                // value is logged below.
                sw.WriteLine(companyName.GetSubStr(20, ""));

                m_logList.Add("下载-酒店名称:");
                m_logList.Add(companyName.GetSubStr(20, ""));
            }
            finally
            {
                sw.Close();
                fs.Close();
            }
        }

        /// <summary>
        /// 下载大类信息
        /// </summary>
        private void DownloadCategory()
        {
            FileStream fs = null;
            StreamWriter sw = null;
            try
            {
                m_logList.Add("下载-菜品类别表:");
                // A null list is treated as empty. The file is then still recreated empty, and the
                // old "lb" mappings are still cleared.
                var service = new DishService();
                var list = service.GetDishSeries();

                #region " 获取编码列表 "

                if (list == null)
                {
                    list = new List<EVMETOR.Middleware.Models.BaseData.DishSeriesModel>() { };
                }

                #endregion

                fs = new FileStream(string.Format(@"{0}\{1}", m_TXTPath, "菜品类别表.TXT"), FileMode.Create, FileAccess.Write);
                sw = new StreamWriter(fs, Encoding.Default);

                #region " 处理编码 "
                //移除编码类型为lb的数据，因为里面保存着上次程序操作留下的数据，必须移除
                DCBService.IDMappingList.RemoveAll(x => x.TxtType == "lb");

                // The counter i starts at 1 and becomes the new category ID written to the file
                // and stored as NewID in the mapping.
                long i = 0;
                foreach (var item in list)
                {
                    i++;
                    // Only the first 99 categories are written, so every ID fits the two-digit
                    // field and stays between 01 and 99.
                    if (i > 99)
                        break;
                    // D2 zero-pads the counter, for example 7 becomes "07" and 42 stays "42".
                    string requireID = string.Format("{0:D2}", i);
                    if (requireID.Length > 2)
                        continue;

                    if (requireID.Length < 2) requireID.PadLeft(2, '0');

                    var itemName = item.VchSeriesname;

                    // Each line is the two-digit ID followed by the category name cut to 10; the
                    // name is not padded.
                    sw.WriteLine(string.Format("{0}{1}", requireID, itemName.GetSubStr(10, "")));

                    //编码加到本次操作临时编码集
                    DCBService.IDMappingList.Add(new DCBTxtIDs() { TxtType = "lb", NewID = i, SourceID = item.ChSeriesno });

                }
                #endregion

                // Logs list.Count, the number of categories the service returned.
                m_logList.Add(string.Format("共下载{0}条",list.Count));
            }
            catch (Exception ex)
            {
                // Only the message is logged; the finally block closes whichever streams were
                // opened.
                m_logList.Add(ex.Message);
            }
            finally
            {
                // If the file stream was never opened, sw and fs are null here and are skipped.
                if (sw != null) sw.Close();
                if (fs != null) fs.Close();
            }
        }

        /// <summary>
        /// 下载菜品
        /// </summary>
        private void DownloadItem()
        {
            // Writes one fixed-width line per dish, built field by field. The fields are code,
            // category ID, name, price, unit, weighing flag, allowed requirement IDs and display
            // order. A row that breaks a field rule is skipped and its reason is logged.
            FileStream fs = null;
            StreamWriter fsw = null;
            try
            {
                m_logList.Add("下载-菜品表:");
                var service = new DishService();
                DataTable dsItem = service.GetDishs();
                fs = new FileStream(string.Format(@"{0}\{1}", m_TXTPath, "菜品表.TXT"), FileMode.Create, FileAccess.Write);
                fsw = new StreamWriter(fs, Encoding.Default);
                int faildNum = 0;
                StringBuilder sbDishInfo = new StringBuilder();
                // With no dishes, this message goes straight to Logger instead of the run's list,
                // and the method returns. The file was already truncated, so it is left empty; the
                // finally block still closes it.
                if (dsItem == null || dsItem.Rows.Count == 0)
                {
                    Logger.LogPRIVATO(string.Format("下载-菜品表:无菜品下载"));
                    return;
                }

                string requireTmp = string.Empty;
                //准备数据
                foreach (DataRow drItem in dsItem.Rows)
                {
                    // One builder is reused for every row and cleared here, so each line starts
                    // empty.
                    sbDishInfo.Clear();
                    //菜品编码 [5] 
                    requireTmp = drItem["cCode"].TryStr().Trim();
                    // The dish code must be non-empty and at most 5 bytes. Otherwise the row
                    // counts as failed and is skipped.
                    if (string.IsNullOrEmpty(requireTmp) || requireTmp.GetByteCount() > 5)
                    {
                        faildNum++;
                        m_logList.Add(string.Format("菜品编码{0}长度超5位", requireTmp ?? string.Empty));
                        continue;
                    }

                    // A leading zero is rejected because codes are zero-padded below. For example,
                    // "12" and "012" would both become "00012".
                    if (requireTmp.Substring(0, 1) == "0")
                    {
                        faildNum++;
                        m_logList.Add(string.Format("菜品编码{0}左边不能有0", requireTmp));
                        continue;
                    }

                    // Left zero-pad to 5 characters, for example "123" becomes "00123".
                    if (requireTmp.Length < 5) requireTmp = requireTmp.PadLeft(5, '0');

                    sbDishInfo.Append(requireTmp);

                    //菜品类别id [2] 

                    long requireIDTemp = 0;
                    try
                    {
                        // Maps the dish's category code through the "lb" entries that
                        // DownloadCategory just created. If the lookup throws, the exception text
                        // is logged and the row is skipped.
                        requireIDTemp = DCBService.GetIdMappingCode("lb", drItem["cSortCode"].TryStr());
                        requireTmp = requireIDTemp.ToString();
                    }
                    catch (Exception ex)
                    {
                        var s = ex.ToString();
                        m_logList.Add(s);
                        continue;
                    }

                    // Keeps the last two digits and zero-pads to two, for example category 7
                    // becomes "07".
                    if (requireTmp.Length > 2) requireTmp = requireTmp.Substring(requireTmp.Length - 2);
                    if (requireTmp.Length < 2) requireTmp = requireTmp.PadLeft(2, '0');
                    sbDishInfo.Append(requireTmp);

                    //菜品名称 [20] 
                    requireTmp = drItem["cName"].TryStr().Trim().GetSubStr(20, "");
                    // Right-pads the name with spaces to 20 bytes. A name that counts as 12 bytes
                    // gets 8 spaces.
                    if (requireTmp.GetByteCount() < 20) requireTmp = requireTmp + "".PadRight(20 - requireTmp.GetByteCount());
                    sbDishInfo.Append(requireTmp);

                    //菜品单位价格 [4整数+5位小数] 
                    var requireDecimal = drItem["fPrice"].TryDec();
                    // Two decimals, for example 12.5 becomes "12.50".
                    requireTmp = requireDecimal.ToString("0.00");

                    // The formatted price must fit in 9 characters. For example, 1234567.89 is 10
                    // characters, so that row is rejected.
                    if (requireTmp.GetByteCount() > 9)
                    {
                        faildNum++;
                        m_logList.Add(string.Format("菜品{0}单价{1}长度超9位", drItem["cCode"].TryStr(), requireTmp));
                        continue;
                    }

                    // Left-pads with spaces to 9 characters, for example "12.50" becomes "
                    // 12.50".
                    if (requireTmp.GetByteCount() < 9) requireTmp = requireTmp.PadLeft(9);
                    sbDishInfo.Append(requireTmp);

                    // The unit is cut to 4 and right-padded with spaces to 4 bytes.
                    requireTmp = drItem["cUnit"].TryStr().GetSubStr(4, "");
                    if (requireTmp.GetByteCount() < 4) requireTmp = requireTmp + "".PadRight(4 - requireTmp.GetByteCount());

                    sbDishInfo.Append(requireTmp);
                    sbDishInfo.Append(requireTmp);
                    //称重标识 [0 正常/1 称重] 
                    requireTmp = drItem["cElectscale"].TryStr() == "Y" ? "1" : "0";
                    // The weighing flag is "1" when cElectscale is "Y" and "0" otherwise.
                    sbDishInfo.Append(requireTmp);

                    //可同时点的菜主菜编号 [多个3位]*最大15个 
                    var tempDataTable = service.GetDishMemo(drItem["dishno"].TryStr());
                    // A dish without allowed requirements gets 45 spaces, which is 15 empty
                    // three-character slots.
                    if (tempDataTable == null || tempDataTable.Rows.Count == 0)
                    {
                        requireTmp = string.Empty.PadRight(45);
                    }
                    else
                    {
                        StringBuilder sbDishMemos = new StringBuilder() { };
                        foreach (DataRow drDishMemos in tempDataTable.Rows)
                        {
                            // The source code is zero-padded to 3 here because DownloadFlavor
                            // stores its SourceID padded the same way, and the lookup must match
                            // that key.
                            requireTmp = drDishMemos["ch_memono"].TryStr().Trim().PadLeft(3, '0');
                            // This lookup has no per-row try, unlike the category lookup. An
                            // exception here reaches the method's catch and stops all remaining
                            // rows.
                            requireIDTemp = DCBService.GetIdMappingCode("zf", requireTmp);
                            var requireString = requireIDTemp.ToString();
                            // IDs longer than three digits are dropped. Shorter ones are
                            // zero-padded, for example 7 becomes "007".
                            if (requireString.Length > 3) continue;
                            if (requireString.Length < 3) requireString = requireString.PadLeft(3, '0');
                            sbDishMemos.Append(requireString);
                            // Stops at 45 characters, which is at most 15 requirement IDs of 3
                            // digits each.
                            if (sbDishMemos.Length >= 45) break;
                        }
                        requireTmp = sbDishMemos.ToString();
                        // Fewer than 15 IDs are right-padded with spaces to the full 45.
                        if (requireTmp.GetByteCount() < 45)
                            requireTmp = requireTmp.PadRight(45);
                    }

                    sbDishInfo.Append(requireTmp);

                    //显示序 [10]
                    requireTmp = drItem["cCodeIndex"].TryStr().Trim().ToUpper().Trim().GetSubStr(10, "");
                    // The display-order key is trimmed, upper-cased, cut to 10 and right-padded
                    // with spaces to 10 bytes.
                    if (requireTmp.GetByteCount() < 10)
                        requireTmp = requireTmp.PadRight(10);
                    sbDishInfo.Append(requireTmp);

                    fsw.WriteLine(sbDishInfo.ToString());
                }
                // Success is the table's row count minus faildNum.
                m_logList.Add(string.Format("共下载{0}条，失败{1}条", dsItem.Rows.Count-faildNum, faildNum));
            }
            catch (Exception ex)
            {
                // Logs the full exception text, including the stack trace.
                m_logList.Add((ex.ToString() ?? "下传错误"));
            }
            finally
            {
                if (fsw != null) fsw.Close();
                if (fs != null) fs.Close();
            }
        }

        /// <summary>
        /// 下传时价菜
        /// </summary>
        public void DownloadItemModified()
        {
           
        }
        
        /// <summary>
        /// 下载套餐资料
        /// </summary>
        private void DownloadItemPackage()
        {
            // Writes two files. The header file has one line per set meal, its two-character code
            // and padded name. The content file has one line per component, prefixed with that
            // same code so it links back to its header.
            FileStream fs1 = null;
            FileStream fs2 = null;
            StreamWriter fsw1 = null;
            StreamWriter fsw2 = null;
            try
            {
                m_logList.Add("下载-菜品套餐表和菜品套餐内容表:");
                var service = new DishService();
                var dtItemPackage = service.GetDishGroups();
                // A null table becomes an empty one, so both files are still recreated, both
                // empty.
                if (dtItemPackage == null)
                {
                    dtItemPackage = new DataTable();
                }
                fs1 = new FileStream(string.Format(@"{0}\{1}", m_TXTPath, "菜品套餐表.TXT"), FileMode.Create, FileAccess.Write);
                fsw1 = new StreamWriter(fs1, Encoding.Default);

                fs2 = new FileStream(string.Format(@"{0}\{1}", m_TXTPath, "菜品套餐内容表.TXT"), FileMode.Create, FileAccess.Write);
                fsw2 = new StreamWriter(fs2, Encoding.Default);
                int faildNum = 0;
                int count = 0;
                StringBuilder sbDishPackage = new StringBuilder() { };
                //循环每记录套餐
                string temp = string.Empty;
                foreach (DataRow drItemPackage in dtItemPackage.Rows)
                {
                    // Component lines are buffered per package and written only if the whole
                    // package passes. A package therefore appears in both files with all its
                    // components, or in neither.
                    List<string> listPackageContent = new List<string>() { };

                    #region " 录入套餐并保存 "
                    // Reset for each package, faildNum counts failures inside the current package
                    // and decides the write at the end of the loop.
                    faildNum = 0;
                    //套餐编码 [2]  
                    var requireSpack = drItemPackage["dcbno"].TryStr().Trim();
                    temp = requireSpack.Trim();
                    // The package code must be 1 or 2 characters and must not start with 0. It is
                    // padded to 2 here, before it is written.
                    if (string.IsNullOrEmpty(temp) || temp.Length > 2)
                    {
                        faildNum++;
                        m_logList.Add(string.Format("套餐编码{0}长度超2位", temp));
                        continue;
                    }

                    // A leading zero is rejected, because the code is zero-padded to 2 and "5" and
                    // "05" would then collide.
                    if (temp.Substring(0, 1) == "0")
                    {
                        faildNum++;
                        m_logList.Add(string.Format("套餐编码{0}左边不能有0", temp));
                        continue;
                    }

                    // A one-character code is padded, for example "5" becomes "05". A
                    // two-character code is kept as trimmed.
                    if (temp.Length < 2)
                        requireSpack = temp.PadLeft(2, '0');

                    //菜品套餐表 [数量6]
                    var requireName = drItemPackage["dishname"].TryStr().Trim();
                    // The name is cut to 20 bytes if longer and right-padded with spaces if
                    // shorter, so it is always exactly 20 bytes wide.
                    if (requireName.GetByteCount() > 20)
                        requireName = requireName.GetSubStr(20, string.Empty);
                    if (requireName.GetByteCount() < 20)
                        requireName = requireName + "".PadRight(20 - requireName.GetByteCount());

                    #endregion

                    #region 录入套餐内容

                    var countContent = 0;
                    var requireDishNo = drItemPackage["dishno"].TryStr().Trim();

                    // Components are looked up by the package's dishno, not by its dcbno.
                    var dtItemPackageContent = service.GetDishGroupsDetail(requireDishNo);

                    // A package without components is logged and left out of both files.
                    if (dtItemPackageContent == null || dtItemPackageContent.Rows.Count == 0)
                    {
                        m_logList.Add(string.Format("套餐编码{0}没有套餐明细", requireDishNo));
                        continue;
                    }

                    foreach (DataRow drItemPackageCont in dtItemPackageContent.Rows)
                    {
                        //菜品套餐内容表 [数量9]
                        countContent = countContent + 1;
                        // More than 99 components marks the package failed and stops reading it,
                        // so the whole package is dropped.
                        if (countContent > 99)
                        {
                            faildNum++;
                            break;
                        }
                        var requireDecimal = drItemPackageCont["num_num"].TryDec();

                        // A ch_default of "Y" becomes "1" in the modifiable flag written below.
                        var requireDefault = drItemPackageCont["ch_default"].TryStr().Trim() == "Y";

                        sbDishPackage.Clear();
                        // Each component line starts with the package's two-character code.
                        sbDishPackage.Append(requireSpack);

                        //菜类 [5] 
                        temp = drItemPackageCont["dcbno"].TryStr().Trim();
                        // The component code follows the same rules as dish codes: 1 to 5
                        // characters, no leading zero, and zero-padded to 5.
                        if (string.IsNullOrEmpty(temp) || temp.Length > 5)
                        {
                            faildNum++;
                            m_logList.Add(string.Format("套餐{0}子菜{1}编码长度超5位", requireSpack, temp));
                            continue;
                        }

                        if (temp.Substring(0, 1) == "0")
                        {
                            faildNum++;
                            m_logList.Add(string.Format("菜品编码{0}左边不能有0", temp));
                            continue;
                        }

                        if (temp.Length < 5)
                            temp = temp.PadLeft(5, '0');
                        sbDishPackage.Append(temp);

                        //数量默认1 [9] 
                        temp = requireDecimal.ToString("0.00");
                        // The quantity is formatted with two decimals and must fit in 9
                        // characters, left-padded with spaces; for example 2 becomes "     2.00".
                        // A longer value fails the package.
                        if (temp.GetByteCount() > 9)
                        {
                            faildNum++;
                            continue;
                        }
                        if (temp.GetByteCount() < 9)
                            temp = temp.PadLeft(9);
                        sbDishPackage.Append(temp);

                        //单位价格 [4整数+5小数] 
                        var requireDecimal1 = drItemPackageCont["price"].TryDec();
                        temp = requireDecimal1.ToString("0.00");
                        // The component price uses the same 9-character rule as the quantity, and
                        // a longer value fails the package.
                        if (temp.GetByteCount() > 9)
                        {
                            faildNum++;
                            continue;
                        }
                        if (temp.GetByteCount() < 9)
                            temp = temp.PadLeft(9);
                        sbDishPackage.Append(temp);

                        //单位 [2] 
                        temp = drItemPackageCont["unit"].TryStr().Trim().GetSubStr(4, "");
                        // The unit is cut to 4 bytes and padded to 4 bytes.
                        if (temp.GetByteCount() < 4)
                            temp = temp + "".PadRight(4 - temp.GetByteCount());
                        sbDishPackage.Append(temp);

                        //可以修改 [0可改/1不可改] 
                        temp = requireDefault ? "1" : "0";
                        sbDishPackage.Append(temp);
                        var tempInt = drItemPackageCont["int_suititem"].TryInt();
                        // D2 zero-pads, for example 3 becomes "03".
                        temp = tempInt.ToString("D2");
                        sbDishPackage.Append(temp);
                        listPackageContent.Add(sbDishPackage.ToString());
                    }

                    #endregion

                    #region " 判断保存 "
                    // A package is written only when none of its components failed: first the
                    // header line, then every buffered component line.
                    if (faildNum == 0)
                    {
                        count++;
                        fsw1.WriteLine(string.Format("{0}{1}", requireSpack, requireName));
                        listPackageContent.ForEach(
                            (s) => fsw2.WriteLine(s)
                            );
                    }
                    #endregion

                    m_logList.Add(string.Format("共下载{0}条，失败{1}条", count, dtItemPackage.Rows.Count-count));
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged. Packages written before the exception stay in the
                // files.
                m_logList.Add(ex.Message);
            }
            finally
            {
                if (fsw1 != null) fsw1.Close();
                if (fs1 != null) fs1.Close();
                if (fsw2 != null) fsw2.Close();
                if (fs2 != null) fs2.Close();
            }
        }

        /// <summary>
        /// 下载推荐菜
        /// </summary>
        private void DownloadRecommend()
        {
            // Writes the recommended-dishes header file and the content file. Both use a
            // sequential two-digit ID in place of any source code.
            FileStream fs1 = null;
            FileStream fs2 = null;
            StreamWriter fsw1 = null;
            StreamWriter fsw2 = null;
            try
            {
                m_logList.Add("下载-推荐菜品表,推荐菜品内容表");

                var service = new DishService();

                DataTable dsRecommend = service.GetDishRecommend();
                // A null table becomes an empty one, so both files are recreated empty.
                if (dsRecommend == null)
                {
                    dsRecommend = new DataTable();
                }
                fs1 = new FileStream(string.Format(@"{0}\{1}", m_TXTPath, "推荐菜品表.TXT"), FileMode.Create, FileAccess.Write);
                fsw1 = new StreamWriter(fs1, Encoding.Default);

                fs2 = new FileStream(string.Format(@"{0}\{1}", m_TXTPath, "推荐菜品内容表.TXT"), FileMode.Create, FileAccess.Write);
                fsw2 = new StreamWriter(fs2, Encoding.Default);
                int faildNum = 0;
                StringBuilder sbdishRecommend = new StringBuilder();
                string requireTmp = string.Empty;
                int id = 0;
                id = 0;
                faildNum = 0;
                foreach (DataRow drRecommend in dsRecommend.Rows)
                {
                    //推荐菜品表 [2]
                    id = id + 1;

                    // Stops before row 100, which keeps IDs between 01 and 99.
                    if (id >= 100)
                        break;
                    requireTmp = string.Format("{0:D2}", id);
                    if (requireTmp.GetByteCount() < 2)
                        requireTmp = requireTmp.PadLeft(2, '0');
                    var dishName = drRecommend["dishname"].TryStr();
                    // The header line is written before the component checks below. A row rejected
                    // there keeps its header line but gets no content line. The name is neither
                    // cut nor padded.
                    fsw1.WriteLine(string.Format("{0}{1}", requireTmp, dishName));
                    sbdishRecommend.Clear();
                    sbdishRecommend.Append(requireTmp);
                    //菜类 [5] 
                    requireTmp = drRecommend["dcbno"].TryStr();
                    // The dish code follows the same rules as in the dish file: 1 to 5 characters,
                    // no leading zero, and zero-padded to 5.
                    if (string.IsNullOrEmpty(requireTmp) || requireTmp.Length > 5)
                    {
                        faildNum++;
                        m_logList.Add(string.Format("推荐菜品{0}长度超5位", requireTmp));
                        continue;
                    }

                    if (requireTmp.Substring(0, 1) == "0")
                    {
                        faildNum++;
                        m_logList.Add(string.Format("菜品编码{0}左边不能有0", requireTmp));
                        continue;
                    }

                    if (requireTmp.Length < 5) requireTmp = requireTmp.PadLeft(5, '0');
                    sbdishRecommend.Append(requireTmp);


                    // The quantity is fixed at "000000001", zero-padded, unlike the space-padded
                    // "0.00" quantities in the set-meal file.
                    sbdishRecommend.Append("1".PadLeft(9, '0'));

                    //单位价格 [4整数+5小数] 
                    requireTmp = drRecommend["price"].TryDec().ToString("0.00");
                    // The price must fit in 9 characters in "0.00" format and is left-padded with
                    // spaces.
                    if (requireTmp.GetByteCount() > 9)
                    {
                        faildNum++;
                        continue;
                    }
                    if (requireTmp.GetByteCount() < 9) requireTmp = requireTmp.PadLeft(9);
                    sbdishRecommend.Append(requireTmp);

                    //单位 [2] 
                    requireTmp = drRecommend["unit"].TryStr().GetSubStr(4, "");
                    // The unit is cut to 4 and right-padded with spaces to 4 bytes.
                    if (requireTmp.GetByteCount() < 4)
                        requireTmp = requireTmp + "".PadRight(4 - requireTmp.GetByteCount());
                    sbdishRecommend.Append(requireTmp);
                    fsw2.WriteLine(sbdishRecommend.ToString());
                }
                // The total is the row count minus faildNum.
                m_logList.Add(string.Format("共下载{0}条，失败{1}条", dsRecommend.Rows.Count-faildNum, faildNum));
            }
            catch (Exception ex)
            {
                m_logList.Add(ex.Message);
            }
            finally
            {
                fsw1.Close();
                fs1.Close();
                fsw2.Close();
                fs2.Close();
            }
        }

        /// <summary>
        /// 下载做法
        /// </summary>
        private void DownloadFlavor()
        {
            // Writes the customer-requirements file and rebuilds the "zf" mapping from each
            // requirement's source code to a sequential ID. DownloadItem uses that mapping to
            // encode each dish's allowed requirements.
            FileStream fs = null;
            StreamWriter sw = null;
            try
            {
                m_logList.Add("下载-客户要求表:");

                var service = new DishService();
                // Called with an empty dish number. The rows it returns are written as the full
                // requirements table.
                DataTable dtDishMemo = service.GetDishMemo("");
                if (dtDishMemo == null)
                {
                    dtDishMemo = new DataTable();
                }

                // Old "zf" entries are removed first, so the mapping holds only this run's IDs.
                DCBService.IDMappingList.RemoveAll(x => x.TxtType == "zf");

                fs = new FileStream(string.Format(@"{0}\{1}", m_TXTPath, "客户要求表.TXT"), FileMode.Create, FileAccess.Write);
                sw = new StreamWriter(fs, Encoding.Default);
                int faildNum = 0;
                StringBuilder sbRecipe = new StringBuilder();
                int id = 0;
                string requireTmp = string.Empty;
                string newID = "";
                id = 0;
                foreach (DataRow drRecipe in dtDishMemo.Rows)
                {
                    // The ID increments before validation, so rejected rows still use up numbers.
                    // For example, if row 2 is rejected, row 3 still gets ID 3.
                    id = id + 1;
                    // At most 999 rows, so every ID fits the three-digit slots in the dish file.
                    if (id > 999)
                        break;

                    sbRecipe.Clear();

                    requireTmp = drRecipe["ch_memono"].TryStr().Trim();
                    // The code must be 1 to 3 characters, and it is zero-padded to 3; for example
                    // "7" becomes "007".
                    if (string.IsNullOrEmpty(requireTmp) || requireTmp.Length > 3)
                    {
                        faildNum++;
                        m_logList.Add(string.Format("客户要求编码{0}长度超3位", requireTmp));
                        continue;
                    }

                    if (requireTmp.Length < 3) requireTmp = requireTmp.PadLeft(3, '0');
                    sbRecipe.Append(requireTmp);
                    // The padded code becomes the SourceID, and DownloadItem pads its lookup key
                    // the same way before searching.
                    newID = requireTmp;

                    // The requirement text is cut to 16 and right-padded with spaces to 16 bytes.
                    requireTmp = drRecipe["vch_memo"].TryStr().Trim().GetSubStr(16, "");
                    if (requireTmp.GetByteCount() < 16)
                        requireTmp = requireTmp + "".PadRight(16 - requireTmp.GetByteCount());
                    sbRecipe.Append(requireTmp);

                    // Four trailing spaces finish each line, giving 3 + 16 + 4 = 23 columns.
                    requireTmp = "".PadRight(4);
                    sbRecipe.Append(requireTmp);

                    // NewID is the row counter, not the source code, so the dish file carries this
                    // sequential number.
                    DCBService.IDMappingList.Add(new DCBTxtIDs() { TxtType = "zf", NewID = id, SourceID = newID });

                    sw.WriteLine(sbRecipe.ToString());
                }
                // The total is the row count minus faildNum.
                m_logList.Add(string.Format("共下载{0}条，失败{1}条", dtDishMemo.Rows.Count-faildNum, faildNum));
            }
            catch (Exception ex)
            {
                // The full exception text is logged under a requirement-specific prefix.
                m_logList.Add("下传做法信息出错:" + ex.ToString());
            }
            finally
            {
                sw.Close();
                fs.Close();
            }
        }

        /// <summary>
        /// 下载桌台名称
        /// </summary>
        private void DownloadDesk()
        {
            // Writes one line per table: a 4-byte table number followed by the table name. Rows
            // that break the rules are counted as failed and logged.
            FileStream fs = null;
            StreamWriter sw = null;
            try
            {
                m_logList.Add("下载-包房名称表:");

                var service = new DishService();
                var dtTables = service.GetTableInfos();
                if (dtTables == null)
                {
                    dtTables = new DataTable();
                }
                fs = new FileStream(string.Format(@"{0}\{1}", m_TXTPath, "包房名称表.TXT"), FileMode.Create, FileAccess.Write);
                sw = new StreamWriter(fs, Encoding.Default);
                var faildNum = 0;
                foreach (DataRow dr in dtTables.Rows)
                {
                    var tableNo = dr["cCode"].TryStr().Trim();
                    var tableName = dr["cName"].TryStr().Trim();
                    // An empty table code falls back to the table name. That name must then pass
                    // the number checks below.
                    if (string.IsNullOrEmpty(tableNo))
                        tableNo = tableName;
                    //增加台号是否包含汉字
                    if (tableNo.ContainsChinese())
                    {
                        faildNum++;
                        m_logList.Add(string.Format("台号({0})不能包含汉字",tableNo));
                        continue;
                    }

                    //增加台号长度
                    if (tableNo.GetByteCount() > 4)
                    {
                        faildNum++;
                        m_logList.Add(string.Format("台号({0})超过4个字符", tableNo));
                        continue;
                    }

                    // Names over 10 bytes are rejected. Shorter names are written as they are,
                    // without padding.
                    if (tableName.GetByteCount() > 10)
                    {
                        faildNum++;
                        m_logList.Add(string.Format("名称({0})超过10个字符", tableName));
                        continue;
                    }


                    // The table number is right-padded with spaces to 4 bytes, for example "12"
                    // becomes "12  ".
                    if (tableNo.GetByteCount() < 4)
                        tableNo = tableNo.PadRight(4);

                    sw.WriteLine(string.Format("{0}{1}", tableNo, tableName));
                }
                // The total is the row count minus faildNum.
                m_logList.Add(string.Format("餐桌信息共下载{0}条，失败{1}条", dtTables.Rows.Count-faildNum, faildNum));
            }
            catch (Exception ex)
            {
                m_logList.Add(ex.Message);
            }
            finally
            {
                sw.Close();
                fs.Close();
            }
        }

        /// <summary>
        /// 下载退菜理由
        /// </summary>
        private void DownloadBackReason()
        {
            // Writes one line per return reason: a two-byte number followed by the reason text.
            // Rows that break the rules are counted as failed and logged.
            FileStream fs = null;
            StreamWriter sw = null;
            try
            {
                m_logList.Add("下载-退菜理由表:");

                var service = new DishService();
                var dtBackReason = service.GetReturnReason();
                if (dtBackReason == null)
                {
                    dtBackReason = new DataTable();
                }
                fs = new FileStream(string.Format(@"{0}\{1}", m_TXTPath, "退菜理由表.TXT"), FileMode.Create, FileAccess.Write);
                sw = new StreamWriter(fs, Encoding.Default);
                var faildNum = 0;
                foreach (DataRow dr in dtBackReason.Rows)
                {
                    var flowID = dr["int_flowid"].TryStr().Trim();
                    var backreason = dr["vch_reason"].TryStr().Trim();

                    //编号不能包含汉字
                    if (flowID.ContainsChinese())
                    {
                        faildNum++;
                        m_logList.Add(string.Format("编号({0})不能包含汉字", flowID));
                        continue;
                    }

                    // The number must be at most 2 bytes, and it may not contain Chinese
                    // characters, as checked above.
                    if (flowID.GetByteCount() > 2)
                    {
                        faildNum++;
                        m_logList.Add(string.Format("编号({0})超过2个字符", flowID));
                        continue;
                    }

                    // Reasons over 10 bytes are rejected. Shorter ones are written without
                    // padding.
                    if (backreason.GetByteCount() > 10)
                    {
                        faildNum++;
                        m_logList.Add(string.Format("理由({0})超过10个字符", backreason));
                        continue;
                    }

                    // The number is right-padded with a space, for example "5" becomes "5 ",
                    // unlike category IDs, which are zero-padded on the left.
                    if (flowID.GetByteCount() < 2)
                        flowID = flowID.PadRight(2);

                    sw.WriteLine(string.Format("{0}{1}", flowID, backreason));
                }
                // The total is the row count minus faildNum.
                m_logList.Add(string.Format("退菜理由共下载{0}条，失败{1}条", dtBackReason.Rows.Count-faildNum, faildNum));
            }
            catch (Exception ex)
            {
                m_logList.Add(ex.Message);
            }
            finally
            {
                sw.Close();
                fs.Close();
            }
        }

    }
}
