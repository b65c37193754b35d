/*
 * Exposes the library's two entry points under a fixed COM Guid. Init parses caller JSON into
 * GParm, normalizes it and stores it in the SpContext singleton. handWrite requires that Init has
 * run, shows the handwriting dialog and returns its result as JSON built by GFunc.GResultToJson.
 * Both report failures in their return value instead of throwing.
 */
using handwritelib.UI;
using Newtonsoft.Json;
using EVMETOR;
using EVMETOR.Controal;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace handwritelib
{
    /// <summary>
    /// COM设备标识，对外提供的服务可以通过Guid进行访问
    /// </summary>
    [Guid("43B0CA4E-0F73-4F61-BE2A-5052837D0EAE")]
    public class MainLib
    {

        /// <summary>
        /// 初始化类
        /// </summary>
        /// <param name="json">参数格式{"ProductId":"产品编号","ProductName":"产品名称","StroksMode":"2","IsShowPrice":"0","IsShowQty":"0","FuncTitle":"功能描述"}</param>
        /// <returns>返回空字符表示成功，带描述表示出错</returns>
        public string Init(string json)
        {
            try
            {
                if (string.IsNullOrEmpty(json))
                {
                    // Init reports errors as a non-empty string; only the empty string means
                    // success.
                    return "json参数不能为空！";
                }
                LogWriter.WriteLog("初始化：" + json);
                // Keys missing from the JSON leave the matching GParm properties null.
                GParm param = JsonConvert.DeserializeObject<GParm>(json);
                // Any stroke mode other than "1" becomes "2", so null, "" or "3" all end up as
                // "2".
                if (string.IsNullOrEmpty(param.StroksMode))
                {
                    param.StroksMode = "2";
                }
                else
                {
                    if (param.StroksMode != "1")
                    {
                        param.StroksMode = "2";
                    }
                }
                SpContext mc = SpContext.GetMcContext();
                if (string.IsNullOrEmpty(param.ProductName))
                {
                    param.ProductName = "";
                }
                mc.SParam = param;
                // Later log entries go under AppDir. When AppDir is absent, they stay beside the
                // executable.
                LogWriter.appDir = SISString.TryStr(param.AppDir, "");
                return "";
            }
            catch (Exception e)
            {
                LogWriter.WriteErrLog(e);
                return e.Message;
            }
        }

        /// <summary>
        /// 手写输入
        /// </summary>
        /// <param name="_param">父窗体</param>
        /// <returns>返回手写结果的json字符串</returns>
        public string handWrite(Form _param)
        {
            GResult<GHWContent> getResult = new GResult<GHWContent>();
            try
            {
                SpContext mc = SpContext.GetMcContext();
                // Init must have succeeded first; otherwise a failure envelope with MsgCode 0 is
                // returned.
                if (mc.SParam == null)
                {
                    getResult.MsgCode = 0;
                    getResult.Message = "请先调用Init函数初始化类库！";
                    return GFunc.GResultToJson(getResult);
                }

                FrmHandWrite fw = new FrmHandWrite();
                try
                {
                    // If ShowDialogWithBlack throws, the same form is shown with a plain modal
                    // ShowDialog instead.
                    fw.ShowDialogWithBlack(_param);
                }
                catch
                {
                    fw.ShowDialog();
                }
                // The form's ResultData is serialized after the dialog closes.
                return GFunc.GResultToJson(fw.ResultData);
            }
            catch (Exception e)
            {
                LogWriter.WriteErrLog(e);
                getResult.MsgCode = 0;
                getResult.Message = e.Message;
                return GFunc.GResultToJson(getResult);
            }

        }
    }
}
