/*
 * Connects an external WX.exe wireless-ordering process to the restaurant back end by exchanging
 * text files in the application's TXT folder. StartDCBExe kills any running WX process, reloads
 * saved state and launches WX.exe. The host then calls Receive with a numeric parameter. Values 10
 * and 11 rewrite DL.TXT with a login result. Any other value n makes Receive read T{n}.TXT,
 * dispatch on the command code in its first line, write reply lines to R{n}.TXT and post message
 * 0x0500 back to the WX window. Handlers share per-request instance fields, so a Receive that
 * arrives while one is running is dropped.
 */
using PRIVATO.Business;
using PRIVATO.Model;
using PRIVATO.ServiceModel;
using Microsoft.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVMETOR.Client.Common;
using EVMETOR.Client.Common.Business;
using EVMETOR.Core;
using EVMETOR.Core.Utils;
using EVMETOR.Middleware;
using EVMETOR.Middleware.Entities.Sys;
using EVMETOR.Mobile.Common.Business;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PRIVATO.Serivce
{
    /// <summary>
    /// Holds the state of one exchange at a time: the lines received, the lines to return, the
    /// channel number, the device number and the operator bound to it. The static Instance is the
    /// copy that the static constructor creates.
    /// </summary>
    public class DCBService
    {
        /// <summary>
        /// Re-entry guard for Receive. While it is true, a further Receive returns at once, with no
        /// reply file and no posted message.
        /// </summary>
        bool m_isProcessing;
        /// <summary>
        /// Window handle of the WX process, used as the target of every PostMessage and SendMessage
        /// here. It is zero until something assigns WXHandle.
        /// </summary>
        IntPtr m_wxHandle = IntPtr.Zero;
        public IntPtr WXHandle
        {
            get { return m_wxHandle; }
            // Stores a value only while the handle is still zero, so the first handle reported
            // wins. Later assignments are ignored until StopDCBExe or StartDCBExe set it back to
            // zero.
            set { if (m_wxHandle == IntPtr.Zero) { m_wxHandle = value; } }
        }
        /// <summary>
        /// Set by StartDCBExe. Its numeric value is also passed to WX.exe as the command-line
        /// argument.
        /// </summary>
        public IntPtr ParentHandle { get; set; }
        /// <summary>
        /// Parameter of the current Receive call. It picks the T/R file pair and must equal a
        /// device binding's BaseID for SetCurrentOperator and GetOperatorID to find the operator.
        /// </summary>
        long m_longParm;
        /// <summary>
        /// Device number taken from the first request line by Receive. OrderDish prefixes it to
        /// each dish flow number and sends it as the order's MachineCode.
        /// </summary>
        string m_dcbNo = "";
        public Action RefeshWireless;

        bool m_isGranted = false;
        public bool IsGranted
        {
            get
            {
                return m_isGranted;
            }
        }

        [DllImport("user32.dll", EntryPoint = "ShowWindow", SetLastError = true)]
        public static extern bool ShowWindow(IntPtr hWnd, uint nCmdShow);

        /// <summary>
        /// PostMessage queues the message and returns without waiting. Receive uses it so the reply
        /// is signalled without blocking on the WX window.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "PostMessage")]
        public static extern bool PostMessage(IntPtr hwnd, int msg, int wParam, int lParam);

        /// <summary>
        /// SendMessage waits until the target window has handled the message. ShowDcbWindow uses it
        /// before showing the window.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        public static extern bool SendMessage(IntPtr hwnd, int msg, int wParam, int lParam);

        /// <summary>
        /// Win32 ShellExecute returns a value greater than 32 on success and an error code of 32 or
        /// less on failure, which StartDCBExe tests.
        /// </summary>
        [DllImport("shell32.dll ", EntryPoint = "ShellExecute")]
        public static extern int ShellExecute(IntPtr hwnd, string lpszOp, string lpszFile, string lpszParams, string lpszDir, int FsShowCmd);

        /// <summary>
        /// Folder "TXT" under the application base, written without a trailing separator. Every
        /// path below appends "\\" and a file name to it.
        /// </summary>
        static readonly string m_TXTPath;
        static readonly DCBService m_dcbService = null;
        /// <summary>
        /// Runs before first use of the class, so m_TXTPath, Instance and a non-null, empty
        /// IDMappingList all exist before any static method runs.
        /// </summary>
        static DCBService()
        {
            m_TXTPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\TXT";
            m_dcbService = new DCBService();
            IDMappingList = new List<DCBTxtIDs>();
        }
        public static DCBService Instance
        {
            get { return m_dcbService; }
        }
        /// <summary>
        /// Shared, in-memory mapping from a (type, source id) pair to a numeric id. Only
        /// SaveIdMapping writes it to disk.
        /// </summary>
        public static List<DCBTxtIDs> IDMappingList { get; set; }
        /// <summary>
        /// Returns the stored NewID for the pair, or allocates a new one as the highest NewID
        /// already used for that type plus one. Example: with lb entries 3 and 7, a new lb source
        /// id gets 8 and is appended. The new entry stays in memory until SaveIdMapping runs.
        /// </summary>
        public static long GetIdMappingCode(string _type, string _id)
        {
            var _data = IDMappingList.Find(x => x.TxtType == _type && x.SourceID == _id);
            if (_data == null)
            {
                // Only entries of the same type count toward the maximum, so each type has its own
                // number sequence.
                var tmp = IDMappingList.Where(x => x.TxtType == _type).ToList();
                long? _codeMax = null;
                if (tmp != null && tmp.Count > 0)
                {
                    _codeMax = tmp.Max(m => m.NewID);
                }
                // A missing or non-positive maximum is treated as 0. The next line then always
                // adds 1, so the first id of a type is 1.
                if (_codeMax == null || _codeMax <= 0)
                {
                    _codeMax = 0;
                }
                _codeMax = _codeMax == null ? 1 : _codeMax + 1;
                IDMappingList.Add(new DCBTxtIDs() { TxtType = _type, NewID = _codeMax.Value, SourceID = _id });
                return _codeMax.Value;
            }
            else
            {
                return _data.NewID;
            }
        }
        /// <summary>
        /// Overwrites ID对照表.TXT with one "type,newId,sourceId" line per entry, in list order.
        /// Encoding.Default is the system ANSI code page, the same encoding InitIdMapping reads
        /// with.
        /// </summary>
        public static void SaveIdMapping()
        {
            using (FileStream fs = new FileStream(string.Format("{0}\\ID对照表.TXT", m_TXTPath), FileMode.Create, FileAccess.Write))
            {
                using (StreamWriter sw = new StreamWriter(fs, Encoding.Default))//防止乱码
                {
                    IDMappingList.ForEach(x =>
                    {
                        // Fields are joined with commas. A source id that itself contains a comma
                        // yields more than three fields, and InitIdMapping skips that line on
                        // reload.
                        sw.WriteLine(string.Format("{0},{1},{2}", x.TxtType, x.NewID.ToString(), x.SourceID.ToString()));
                    });
                    sw.Close();
                }
                fs.Close();
            }
        }
        /// <summary>
        /// Replaces IDMappingList with the contents of ID对照表.TXT. If the file is absent, the list
        /// keeps what it holds and nothing is cleared.
        /// </summary>
        public static void InitIdMapping()
        {
            string _FILE = string.Format("{0}\\ID对照表.TXT", m_TXTPath);
            if (!File.Exists(_FILE))
            {
                return;
            }
            using (FileStream fs = new FileStream(_FILE, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (StreamReader sw = new StreamReader(fs, Encoding.Default))//防止乱码
                {
                    // Cleared only after the file has been opened, so an open failure leaves the
                    // old entries in place.
                    IDMappingList.Clear();
                    string _lineString = null;
                    while ((_lineString = sw.ReadLine()) != null)
                    {
                        var arr = _lineString.Split(',');
                        // Lines that do not split into exactly three comma-separated fields are
                        // skipped silently.
                        if (arr.Length == 3)
                        {
                            var _type = arr[0];
                            // Only types lb and zf are loaded. Lines of any other type fall
                            // through the switch and are dropped.
                            switch (_type)
                            {
                                case "lb":
                                case "zf":
                                    decimal tmp1 = arr[1].TryDec();
                                    // An id that converts to zero or less is skipped. A fractional
                                    // value is truncated by the cast to long, so 5.9 is stored as
                                    // 5.
                                    if (tmp1 <= 0)
                                    {
                                        continue;
                                    }
                                    var _key = arr[2].TryStr();
                                    if (tmp1 <= 0)
                                    {
                                        continue;
                                    }
                                    IDMappingList.Add(new DCBTxtIDs() { TxtType = _type, NewID = (long)tmp1, SourceID = _key });
                                    break;
                            }
                        }
                    }
                    sw.Close();
                }
                fs.Close();
            }
        }
        /// <summary>
        /// Kills every running process named WX, not only the one this class started. The handle is
        /// reset so that WXHandle accepts a new value.
        /// </summary>
        public void StopDCBExe()
        {
            Process[] processes = Process.GetProcessesByName("WX");
            if (null != processes && processes.Length > 0)
            {
                for (int i = 0; i < processes.Length; i++)
                {
                    processes[i].Kill();
                    m_wxHandle = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Order matters. Old WX processes are killed first, then device bindings and id mappings
        /// are reloaded, then the handle is cleared and WX.exe is launched hidden (show command 0).
        /// Returns false after showing a message box if WX.exe is missing, if ShellExecute reports
        /// an error, or if anything throws.
        /// </summary>
        public bool StartDCBExe(IntPtr parentHandle)
        {
            try
            {
                StopDCBExe();
                InitData();
                m_wxHandle = IntPtr.Zero;
                ParentHandle = parentHandle;
                string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WX.exe");
                if (File.Exists(file))
                {
                    // The parent window handle, written as a decimal number, is the only argument
                    // WX.exe receives.
                    int sch = ShellExecute(parentHandle, "Open", file, parentHandle.ToString(), "", 0);
                    if (sch < 32)
                    {
                        EVMETOR.Win.MsgBox.Information("启动点菜宝无线服务程序失败:" + sch, "");
                        return false;
                    }
                }
                else
                {
                    EVMETOR.Win.MsgBox.Information("点菜宝通信程序WX.exe不存在", "");
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                EVMETOR.Win.MsgBox.Information("启动点菜宝无线服务程序失败2:" + ex.ToString(), "");
                return false;
            }
        }
        /// <summary>
        /// Lines of the current request file, in file order. Index 0 is the header with the command
        /// code and device number, and index 1 holds the command fields.
        /// </summary>
        List<string> m_receivedCmdList = new List<string>();
        /// <summary>
        /// Reply lines written to R{n}.TXT. The first line is always the echoed request header
        /// whenever the request file had any lines.
        /// </summary>
        List<string> m_returnCmdList = new List<string>();
        /// <summary>
        /// Operator code and id of the device that sent the current request. SetCurrentOperator
        /// fills them, and Receive empties the id again when it finishes.
        /// </summary>
        string m_currentOperCode = "";
        string m_currentOperId = "";
        /// <summary>
        /// Single entry point for notices from WX. Each call either handles a login-file exchange
        /// (10 or 11) or a full request/reply exchange over T{n}.TXT and R{n}.TXT. In both cases it
        /// ends by posting 0x0500 with the same parameter, so WX can tell which exchange finished.
        /// </summary>
        public void Receive(int longParm)
        {
            if (m_isProcessing)
            {
                return;
            }
            m_isProcessing = true;
            m_longParm = longParm;
            // Parameters 10 and 11 use DL.TXT instead of the T/R files. With 10, DL checks the
            // password it reads. With 11, DowloadTxtService refreshes its text files first and DL
            // then writes an accepting result without checking.
            if (longParm == 10 || longParm == 11)
            {
                try
                {
                    if (longParm == 10)
                    {
                        DL(true);
                    }
                    else
                    {
                        DowloadTxtService.Instance.DownloadText();
                        DL(false);
                    }
                    PostMessage(m_wxHandle, 0x0500, 0, longParm);//发送消息给无线点菜
                }
                finally
                {
                    // The guard is cleared in finally, so a failure inside DL or DownloadText does
                    // not leave Receive blocked for later calls.
                    m_isProcessing = false;
                }
                return;
            }
            // Both lists are emptied before the file is read, so nothing from the previous request
            // can reach this reply.
            m_receivedCmdList.Clear();
            m_returnCmdList.Clear();
            string _cmdType = "";
            // Example: a parameter of 3 reads TXT\T3.TXT here, and the finally block writes
            // TXT\R3.TXT.
            string _FILE = string.Format("{0}\\T{1}.TXT", m_TXTPath, longParm);
            try
            {
                if (!File.Exists(_FILE))
                {
                    // Returning from inside try still runs the finally block, so a missing request
                    // file produces an empty R file and the usual posted message.
                    m_isProcessing = false;
                    return;
                }
                using (FileStream fs = new FileStream(_FILE, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (StreamReader sw = new StreamReader(fs, Encoding.Default))
                    {
                        string tmp = null;
                        while ((tmp = sw.ReadLine()) != null)
                        {
                            m_receivedCmdList.Add(tmp);
                            // Once the header starts with DL and a second line has been read, line
                            // contents are masked in the log, which keeps the login line with its
                            // password out of it. The header itself is still logged.
                            bool _isLoginData = m_receivedCmdList.Count > 1 && m_receivedCmdList[0].StartsWith("DL");
                            Logger.LogPRIVATO(string.Format("$$$$$$ Receive {0}  {1} ", longParm, _isLoginData ? "******" : tmp));
                        }
                        sw.Close();
                    }
                    fs.Close();
                }
                // An empty request file also goes through finally, giving an empty reply.
                if (m_receivedCmdList.Count == 0)
                {
                    return;
                }
                var _firstLine = m_receivedCmdList[0];
                m_returnCmdList.Add(_firstLine);
                // Header layout: characters 0–3 hold the command code, padded with spaces, and the
                // rest is the device number. Example: "DL   A01" gives code "DL" and device "A01".
                // A header shorter than four characters throws, and the catch below logs it.
                m_dcbNo = _firstLine.Substring(4).Trim();
                _cmdType = _firstLine.Substring(0, 4).Trim();
                // Login is the only command accepted before the device has an operator bound to
                // it.
                if (_cmdType == "DL")
                {
                    Login();
                }
                else
                {
                    // Every other command needs a binding that matches both this channel and this
                    // device number. Without one, the reply asks the user to log in first and no
                    // handler runs.
                    SetCurrentOperator();
                    if (m_currentOperId == "")
                    {
                        m_returnCmdList.Add("\r  请先登录工号 ^_^");
                        return;
                    }

                    switch (_cmdType)
                    {
                        case "KT"://开台
                            OpenTable();
                            break;
                        case "HT"://换台
                            TurnTable();
                            break;
                        case "BT"://并台
                            UnionTable();
                            break;
                        case "CT"://撤台
                            CancelTable();
                            break;
                        case "XGTT"://修改台
                            UpdateTable();
                            break;
                        case "DC"://点菜
                            OrderDish();
                            break;
                        case "TC"://退菜
                            DishBack();
                            break;
                        case "ZC"://赠菜
                            DishPresent();
                            break;
                        case "CPCC"://催单
                            DishHurry();
                            break;
                        // CLCC urges a dish class, ZZCC urges a whole table, GT marks a dish as
                        // served and GQLB lists sold-out dishes. The method names show which
                        // handler each code reaches.
                        case "CLCC":
                            ClassHurry();
                            break;
                        case "ZZCC":
                            TableHurry();
                            break;
                        case "GT":
                            DishOut();
                            break;
                        case "DXFD"://打小分单
                            PrintNote();
                            break;
                        case "DJZD"://打结账单
                            PrintBill();
                            break;
                        case "ZDCX"://账单查询
                            QueryBill();
                            break;
                        case "KXHZ"://查询空闲餐台
                            QueryTableAll();
                            break;
                        case "LBKX"://查询餐厅包厢数量
                            QueryTableClass();
                            break;
                        case "THKX"://查询空闲餐台
                            QueryTableNo();
                            break;
                        case "GQLB":
                            QueryDishWarn();
                            break;
                        default:
                            m_returnCmdList.Add("\r 暂不支持此功能 ^_^");
                            break;
                    }
                }

            }
            catch (Exception ex)
            {
                // Only the exception message is logged. The reply still goes out in finally,
                // holding whatever lines the handler had added before it failed, which is at least
                // the echoed header.
                Logger.LogPRIVATO(string.Format("DCBReceive:[{0}]", ex.Message));
            }
            finally
            {
                _FILE = string.Format("{0}\\R{1}.TXT", m_TXTPath, longParm);
                using (FileStream fs = new FileStream(_FILE, FileMode.Create, FileAccess.Write))
                {
                    using (StreamWriter sw = new StreamWriter(fs, Encoding.Default))
                    {
                        //点菜第3行需要进行改动
                        if (m_returnCmdList.Count == 2 && _cmdType != "DL")// 的行的第一个字符是空格
                        {
                            if (_cmdType != "DC")
                            {
                                m_returnCmdList[1] = "\r" + m_returnCmdList[1];
                            }
                        }
                        m_returnCmdList.ForEach(t =>
                        {
                            sw.WriteLine(t);
                            Logger.LogPRIVATO(string.Format("$$$$$$ Receive result {0}  {1} ", longParm, t));
                        });
                        sw.Close();
                    }
                    fs.Close();
                }
                // Posted only after the reply file has been closed, so when WX is notified the
                // file is already complete.
                PostMessage(m_wxHandle, 0x0500, 0, longParm);//发送消息给无线点菜
                m_isProcessing = false;
                // Clearing the operator id makes the next request look up its own operator and not
                // reuse this one.
                m_currentOperId = "";
            }

        }
        /// <summary>
        /// Device-to-operator bindings: channel (BaseID), device number, operator code, operator
        /// id, name and login time. InitData loads them from login.txt, and Login adds or updates
        /// them and rewrites the file.
        /// </summary>
        List<DcbData> m_dcbList = new List<DcbData>();
        public List<DcbData> DcbList
        {
            get { return m_dcbList; }
        }
        /// <summary>
        /// Reloads the id mapping and then the device bindings. A missing login.txt, a null
        /// deserialization result or any exception leaves the current bindings untouched, and the
        /// method returns true in every case.
        /// </summary>
        bool InitData()
        {
            InitIdMapping();
            try
            {
                var _file = Path.Combine(m_TXTPath, "login.txt");//登陆信息(dcb序列号,operid,wairerno维护)
                if (File.Exists(_file))
                {
                    string _jsn = Microsoft.Common.IO.ReadStrFromFile(_file, Encoding.Default);
                    // login.txt holds a JSON array of DcbData, the same shape Login writes with
                    // JsonConvert.
                    var _data = JsonConvert.DeserializeObject<List<DcbData>>(_jsn);
                    if (_data != null)
                    {
                        DcbList.Clear();
                        DcbList.AddRange(_data);
                    }
                }
            }
            catch (Exception ex)
            {

            }
            return true;
        }
        /// <summary>
        /// When the handle is known, first sends 0x0500 with parameter 12 and waits for it to be
        /// handled. It then shows the window normally (command 1) and brings it to the foreground.
        /// The show and foreground calls run even when the handle is zero.
        /// </summary>
        public void ShowDcbWindow()
        {
            if (m_wxHandle != IntPtr.Zero)
            {
                SendMessage(m_wxHandle, 0x0500, 0, 12);
            }
            ShowWindow(m_wxHandle, 1);
            WinApi.SetForegroundWindow(m_wxHandle);
        }
        #region 用户登录
        //获取操作员编号
        string GetOperatorID()
        {
            if (m_receivedCmdList.Count == 0)
            {
                return "";
            }
            // Reads the device number from position 5 of the header. Example: "DL   A01" gives
            // "A01", the same value that Substring(4) plus Trim gives when position 4 is a space.
            string _no = m_receivedCmdList[0].Substring(5).Trim();
            var _data = m_dcbList.Find(x => x.BaseID == m_longParm && x.DcbNo == _no);
            if (_data == null)
            {
                return "";
            }
            // Returns the binding's OperCode, not its OperId. Handlers pass this code as the
            // operator argument to the back-end services, and an unknown device yields an empty
            // string.
            return _data.OperCode;
        }
        //设置当前操作员的ID，在传数据的时候注意这个
        void SetCurrentOperator()
        {
            // Both fields are cleared first, so a failed lookup leaves the id empty, and Receive
            // reads an empty id as not logged in.
            m_currentOperCode = "";
            m_currentOperId = "";
            if (m_receivedCmdList.Count == 0)
            {
                return;
            }
            string _no = m_receivedCmdList[0].Substring(5).Trim();
            // The match needs both the channel (m_longParm) and the device number, so a binding
            // made on another channel is not found here.
            var _data = m_dcbList.Find(x => x.BaseID == m_longParm && x.DcbNo == _no);
            if (_data == null)
            {
                return;
            }
            m_currentOperCode = _data.OperCode;
            m_currentOperId = _data.OperId;
        }
        //去掉前导0
        private string TrimPrefix0(string _ls)
        {
            // Removes leading '0' characters one at a time. Example: "00120" becomes "120" and
            // "000" becomes "". A null or empty input is returned unchanged.
            while (!string.IsNullOrEmpty(_ls))
            {
                if (_ls.Substring(0, 1) != "0")
                {
                    break;
                }
                _ls = _ls.Substring(1);
            }
            return _ls;
        }
        /// <summary>
        /// DL.TXT exchange for parameters 10 and 11. If the file is missing, nothing is written.
        /// Otherwise the file is truncated and its content replaced by one line: "1" if the login
        /// is accepted, "0" if not. With password false, the file is not read and "1" is written.
        /// </summary>
        public void DL(bool password = true)
        {
            string _rs = "1";//默认都不同通过密码验证
            var _file = string.Format("{0}\\DL.TXT", m_TXTPath);
            if (!File.Exists(_file))
            {
                return;
            }
            if (password)
            {
                // In password mode the result starts as rejected and becomes "1" only when
                // ValidOperatorLogin returns an operator.
                _rs = "0";
                using (FileStream fs = new FileStream(_file, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (StreamReader sw = new StreamReader(fs, Encoding.Default))//防止乱码
                    {
                        string tmp = null;
                        tmp = sw.ReadLine();
                        if (tmp != null)
                        {
                            int _len = 0; int _pos = 0;
                            _len = 4;
                            // Line layout: a 4-character operator key, one separator character,
                            // and the rest as the password. Example: "1001 123456" gives code
                            // "1001" and password "123456".
                            string _code = tmp.Substring(_pos, _len).Trim();//操作员按键
                            _pos = _pos + _len + 1;
                            _len = 8;
                            string _pass = tmp.Substring(_pos).Trim();
                            string _errMessage = string.Empty;
                            DCBParameterService _dcbParaService = new DCBParameterService();
                            var _checkData = _dcbParaService.ValidOperatorLogin(_code, _pass, ref _errMessage);
                            if (_checkData != null)
                            {
                                _rs = "1";
                                CustInfoUtil.ClickUtil(_code, "privato_login", "点菜宝登录DL", string.Format("操作员[{0}]使用点菜宝登录门店[{1}]", _code, ClientConfig.Current.BranchNo));
                            }
                        }
                        sw.Close();
                    }
                    fs.Close();
                }
            }
            // FileMode.Create truncates DL.TXT, so the result is the only content WX reads back.
            using (FileStream fs = new FileStream(_file, FileMode.Create, FileAccess.Write, FileShare.Write))
            {
                using (StreamWriter sw = new StreamWriter(fs, Encoding.Default))//防止乱码
                {
                    sw.WriteLine(_rs);
                    sw.Close();
                }
                fs.Close();
            }
        }
        /// <summary>
        /// Handles the DL command sent through the T/R files. The second request line holds a
        /// 10-character field, a separator, a 4-character operator key, a separator and the
        /// password as the rest of the line. A valid login binds this device to the operator and
        /// saves all bindings to login.txt.
        /// </summary>
        void Login()
        {
            string _rs = "0";
            string _waiter = string.Empty;
            // A DL request with only a header line throws here. Since the throw happens before the
            // try block, the exception reaches Receive's catch, and no result line is added.
            string _cmdLs = m_receivedCmdList[1];
            int _pos = 0; int _len = 0;
            SysOperator _operator = null;
            string _errMessage = string.Empty;
            try
            {
                _len = 10;
                string _ls = _cmdLs.Substring(_pos, _len).Trim();//非密码登陆时*****8888
                _pos = _pos + _len + 1;
                _len = 4;
                string _code = _cmdLs.Substring(_pos, _len).Trim();//操作员按键
                _pos = _pos + _len + 1;
                _len = 8;
                string _pass = _cmdLs.Substring(_pos).Trim();
                DCBParameterService _dcbParaService = new DCBParameterService();
                _operator = _dcbParaService.ValidOperatorLogin(_code, _pass, ref _errMessage);
                if (_operator != null)
                {
                    _rs = "1";
                    SysOperator _opItem = _operator;
                    _waiter = _opItem.VchOperator;
                    CustInfoUtil.ClickUtil(_code, "privato_login", "点菜宝登录Login", string.Format("操作员[{0}]使用点菜宝登录门店[{1}]", _code, ClientConfig.Current.BranchNo));
                    string _xh = m_receivedCmdList[0].Substring(5).Trim();
                    // The binding is looked up by device number alone, so logging in on another
                    // channel moves the existing binding to this channel and does not create a
                    // second one.
                    var _data = m_dcbList.Find(x => x.DcbNo == _xh);
                    if (_data == null)
                    {
                        m_dcbList.Add(new DcbData() { BaseID = m_longParm, DcbNo = _xh, OperCode = _code, OperId = _opItem.VchOperID, OperName = _opItem.VchOperator, LoginDate = DateTime.Now });
                    }
                    else
                    {
                        _data.BaseID = m_longParm;
                        _data.OperId = _opItem.VchOperID;
                        _data.OperCode = _code;
                        _data.OperName = _opItem.VchOperator;
                        _data.LoginDate = DateTime.Now;
                    }
                    Logger.LogPRIVATO(string.Format("操作员{0}在{1}点菜宝登录", _code, _xh));
                    // login.txt is rewritten on a thread-pool task while Receive goes on writing
                    // its reply. Any write failure is swallowed, so the bindings are still held in
                    // memory for the current run even if saving fails.
                    Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            string _TXTLogin = m_TXTPath + "\\login.txt";
                            string _dcbJsn = JsonConvert.SerializeObject(m_dcbList);
                            Microsoft.Common.IO.WriteStrToFile(_TXTLogin, _dcbJsn);
                        }
                        catch (Exception ex)
                        {

                        }
                    });
                }

            }
            catch (Exception ex)
            {
                Logger.LogPRIVATO(string.Format("登录出错:{0}", ex.ToString()));
                // The exception text is prefixed before it is used for the reply. Unless
                // ex.Message contains the password or lock keywords, the failure line ends up
                // showing the wrong-code text.
                _errMessage = "网络原因:" + ex.Message;
            }
            finally
            {
                // Reply format is "result text". On success it is "1 " plus the operator name,
                // shortened with GetSubStr(8). On failure it is "0 " plus one of three reasons,
                // chosen by testing the error text for the password keyword first, then the lock
                // keyword, then falling back to the wrong-code text.
                m_returnCmdList.Add(string.Format("{0} {1}", _rs, _operator == null ? (_errMessage.Contains("密码") ? "密码错误" : (_errMessage.Contains("锁定") ? "工号锁定" : "工号错误")) : _operator.VchOperator.GetSubStr(8)));

            }
        }
        /// <summary>
        /// Reads two 8-character password fields separated by one character and replies "0"
        /// followed by the first one.
        /// </summary>
        void UpdatePass()
        {
            string _rs = "0";
            string _cmdLs = m_receivedCmdList[1];
            int _pos = 0; int _len = 0;
            _len = 8;
            string _oldp = _cmdLs.Substring(_pos, _len).Trim();
            _pos = _pos + _len + 1;
            _len = 8;
            string _newp = _cmdLs.Substring(_pos, _len).Trim();
            _pos = _pos + _len + 1;
            m_returnCmdList.Add(_rs + _oldp);
        }
        #endregion
        #region 开台，并台，撤台
        /// <summary>
        /// KT layout in line two: a 4-character table number, a separator, 2 characters of guest
        /// count, a separator and a 5-character waiter code. A line too short for these widths
        /// throws, and the catch only logs it, so the reply holds just the echoed header.
        /// </summary>
        void OpenTable()
        {
            try
            {
                string _cmdLs = m_receivedCmdList[1];
                string _rs;
                int _pos = 0; int _len = 0;
                _len = 4;
                string _TableNo = _cmdLs.Substring(_pos, _len).Trim();
                _pos = _pos + _len + 1;
                _len = 2;
                int _person = _cmdLs.Substring(_pos, _len).Trim().TryInt();
                // A guest count of zero becomes one, so opening a table always sends at least one
                // guest.
                if (_person == 0)
                {
                    _person = 1;
                }
                _pos = _pos + _len + 1;
                _len = 5;
                string _ywy = _cmdLs.Substring(_pos, _len).Trim();
                _pos = _pos + _len + 1;
                if (string.IsNullOrEmpty(_TableNo))
                {
                    m_returnCmdList.Add("  请先输入台号^_^");
                    return;
                }

                string _operID = GetOperatorID();
                var _sqlResult = new SQLResult<bool>();
                _sqlResult = OpenTable("", "", _TableNo, _person, _operID, _ywy, "");
                // Success looks like "  A01开台成功^O^ ". Failure appends the service's error text
                // after the failure prefix.
                _rs = string.Format("  {0}{1}{2}", _TableNo, _sqlResult.Data ? "开台成功^O^ " : "开台失败:", _sqlResult.Data ? "" : _sqlResult.ErrMessage);
                Logger.LogPRIVATO(string.Format("OpenTable:[{0}]", _rs));
                m_returnCmdList.Add(_rs);
            }
            catch (Exception ex)
            {
                Logger.LogPRIVATO(string.Format("OpenTable:[{0}]", ex.Message));
            }
        }
        /// <summary>
        /// HT layout: two 7-character fields separated by one character. Only the first four
        /// characters of the old table field are used, while the new table field is trimmed whole.
        /// On success a second line states the move, which gives a three-line reply, so Receive
        /// does not add the carriage-return prefix.
        /// </summary>
        void TurnTable()
        {
            string _cmdLs = m_receivedCmdList[1];
            string _rs;
            int _pos = 0; int _len = 0;
            _len = 7;
            string _orTable = _cmdLs.Substring(_pos, _len).Substring(0, 4).Trim();
            _pos = _pos + _len + 1;
            _len = 7;
            string _ntbNo = _cmdLs.Substring(_pos, _len).Trim();
            _pos = _pos + _len + 1;
            if (string.IsNullOrEmpty(_orTable) || string.IsNullOrEmpty(_ntbNo))
            {
                m_returnCmdList.Add("  请先输入台号^_^");
                return;
            }
            var _sqlResult = ChangeTable("", _orTable, _ntbNo, GetOperatorID());
            m_returnCmdList.Add(_sqlResult.Data ? "换台成功^O^" : "换台失败:" + _sqlResult.ErrMessage);
            if (!_sqlResult.Data)
            {
                return;
            }
            _rs = string.Format("{0}台已换到{1}", _orTable, _ntbNo);
            m_returnCmdList.Add(_rs);
        }
        /// <summary>
        /// BT layout is the same as HT. The first field is passed to MergeTable as the sub table
        /// and the second as the main table.
        /// </summary>
        void UnionTable()
        {

            string _cmdLs = m_receivedCmdList[1];
            int _pos = 0; int _len = 0;
            _len = 7;
            string _thTable = _cmdLs.Substring(_pos, _len).Substring(0, 4).Trim();
            _pos = _pos + _len + 1;
            _len = 7;
            string _otTblno = _cmdLs.Substring(_pos, _len).Trim();
            _pos = _pos + _len + 1;
            if (string.IsNullOrEmpty(_thTable) || string.IsNullOrEmpty(_otTblno))
            {
                m_returnCmdList.Add("  请先输入台号^_^");
                return;
            }
            string _operId = GetOperatorID();
            var _sqlResult = MergeTable("", _otTblno, _thTable, _operId);
            m_returnCmdList.Add(_sqlResult.Data ? "并台成功^O^" : "并台失败:" + _sqlResult.ErrMessage);
        }
        /// <summary>
        /// CT uses only the first four characters of the 7-character table field.
        /// </summary>
        void CancelTable()
        {
            string _cmdLs = m_receivedCmdList[1];
            int _pos = 0; int _len = 0;
            _len = 7;
            string _tableNo = _cmdLs.Substring(_pos, _len).Substring(0, 4).Trim();
            _pos = _pos + _len + 1;
            if (string.IsNullOrEmpty(_tableNo))
            {
                m_returnCmdList.Add("  请先输入台号^_^");
                return;
            }
            string _operID = GetOperatorID();
            var _sqlResult = CancelOpenedTable("", _tableNo, "", _operID);
            m_returnCmdList.Add(string.Format("{0}{1}", _tableNo, _sqlResult.Data ? "台撤台成功^O^" : "台撤台失败:" + _sqlResult.ErrMessage));
        }
        /// <summary>
        /// XGTT layout: a 7-character table field (first four characters used), a separator, 2
        /// characters of guest count (zero becomes one) and a 5-character waiter code passed as
        /// WaiterOrWorkNo.
        /// </summary>
        void UpdateTable()
        {
            string _cmdLs = m_receivedCmdList[1];
            int _pos = 0; int _len = 0;
            _len = 7;
            string _tableNo = _cmdLs.Substring(_pos, _len).Substring(0, 4).Trim();
            _pos = _pos + _len + 1;
            _len = 2;
            int _person = _cmdLs.Substring(_pos, _len).Trim().TryInt();
            if (_person == 0)
            {
                _person = 1;
            }
            _pos = _pos + _len + 1;
            _len = 5;
            string _ywy = _cmdLs.Substring(_pos, _len).Trim();
            _pos = _pos + _len + 1;
            if (string.IsNullOrEmpty(_tableNo))
            {
                m_returnCmdList.Add("  请先输入台号^_^");
                return;
            }
            string _operID = GetOperatorID();
            var _sqlResult = ModifyOpenedTable("", _tableNo, _person, "", _operID, "", _ywy, "");
            m_returnCmdList.Add(string.Format("{0}{1}", _tableNo, _sqlResult.Data ? "台修改成功^O^" : "台修改失败:" + _sqlResult.ErrMessage));
        }
        #endregion

        #region 点菜，退，赠，打印
        /// <summary>
        /// DC request. Line two gives the table (first 4 of 7 characters), a 10-character skipped
        /// field and a remark of up to 12 (from GetSubStr). Each later line is one dish, and
        /// package lines are grouped so that a package header dish is inserted ahead of its
        /// components. The collected dishes are then ordered table by table through the OrderDish
        /// overload. Any exception adds a failure line and its message to the reply.
        /// </summary>
        void OrderDish()
        {
            try
            {
                string _cmdLs = m_receivedCmdList[1];
                int _pos = 0; int _len = 0;
                _len = 7;
                string _tableNo = _cmdLs.Substring(_pos, _len).Substring(0, 4).Trim();
                _pos = _pos + _len + 1;
                _len = 10;
                string _preson = _cmdLs.Substring(_pos, _len).Trim();//去掉人数
                _pos = _pos + _len + 1;
                _len = 12;
                string _remark = _cmdLs.Substring(_pos).GetSubStr(_len).Trim();
                _pos = _pos + _len + 1;
                if (string.IsNullOrEmpty(_tableNo))
                {
                    m_returnCmdList.Add("  请先输入台号^_^");
                    return;
                }

                //每行获取，组合单拆分
                var _dishList = new List<DcbDishData>();
                int _num = 0;//已点套餐中菜品数量
                int _suitnum = 0;//套餐主菜数量
                decimal _count = 0;//打包数量
                string _packageNo = "";
                var _packNofindList = new List<string>();
                DishService _dishService = new DishService();

                // Dish lines start at index 2. Fields in order: table (4 of 7), dish number (5,
                // leading zeros removed), quantity (4), taste (up to 12 via GetSubStr), package
                // number (2), wait flag (1), flow number (8), count (4) and persons (2), each
                // followed by one separator character.
                for (int i = 2; i < m_receivedCmdList.Count; i++)
                {
                    var _cmd = m_receivedCmdList[i];
                    _pos = 0; _len = 0;
                    DcbDishData _dishData = new DcbDishData();

                    _len = 7;
                    _dishData.TableNo = _cmd.Substring(_pos, _len).Substring(0, 4).Trim();
                    _pos = _pos + _len + 1;
                    _len = 5;
                    _dishData.DishNo = TrimPrefix0(_cmd.Substring(_pos, _len).Trim());
                    _pos = _pos + _len + 1;
                    _len = 4;
                    _dishData.Qty = _cmd.Substring(_pos, _len).Trim().TryDec();
                    _pos = _pos + _len + 1;
                    _len = 12;
                    var _tmep = _cmd.Substring(_pos).GetSubStr(_len);
                    _dishData.Taste = _tmep.Trim();
                    // Moves past the characters GetSubStr actually returned, not a fixed 12, so
                    // the later fields start right after whatever taste text was taken.
                    _pos = _pos + _tmep.Length + 1;
                    _len = 2;
                    _dishData.PackageNo = _cmd.Substring(_pos, _len).Trim();
                    _pos = _pos + _len + 1;
                    _len = 1;
                    _dishData.WaitFlag = _cmd.Substring(_pos, _len).Trim();// 营业点菜，注意这里，不同的优惠类型，修改为允许等叫菜，这个时候“Y”这样就是起菜状态
                    _pos = _pos + _len + 1;
                    _len = 8;

                    // Flow numbers are the device number followed by the line's own 8-character
                    // flow field. Example: device "A01" and "00000015" give "A0100000015".
                    _dishData.FlowNo = string.Format("{0}{1}", m_dcbNo, _cmd.Substring(_pos, _len).Trim());
                    _pos = _pos + _len + 1;
                    _len = 4;
                    _dishData.Count = _cmd.Substring(_pos, _len).Trim().TryDec();
                    _pos = _pos + _len + 1;
                    _len = 2;
                    _dishData.Persons = _cmd.Substring(_pos, _len).Trim().TryInt();
                    _pos = _pos + _len + 1;
                    // The line's own number decides its suit flag. If it equals the package number
                    // it is a header (P), if the package number is set and differs it is a
                    // component (Y), and with no package number it is an ordinary dish (N).
                    if (_dishData.DishNo == _dishData.PackageNo)//套餐标记 P主菜，Y子菜，N正常菜
                    {
                        _dishData.SuitFlag = "P";
                    }
                    else if (_dishData.DishNo != _dishData.PackageNo && !string.IsNullOrEmpty(_dishData.PackageNo))
                    {
                        _dishData.SuitFlag = "Y";
                    }
                    else
                    {
                        _dishData.SuitFlag = "N";
                    }

                    _dishList.Add(_dishData);
                    if (!string.IsNullOrEmpty(_dishData.PackageNo))
                    {
                        // The package tables are reloaded only when the package number changes
                        // from the previous line, so consecutive lines of one package share one
                        // lookup and one quantity.
                        if (_dishData.PackageNo != _packageNo)
                        {
                            _count = 1;
                            _packageNo = _dishData.PackageNo;
                            var tmpdlist = _dishService.GetDishGroups();
                            if (tmpdlist == null || tmpdlist.Rows.Count == 0)
                            {
                                m_returnCmdList.Add("  未查询到可使用的套餐信息^_^");
                                return;
                            }
                            var tmpdrow = tmpdlist.Rows.OfType<DataRow>().First(x => x["dcbno"].TryStr() == _packageNo);
                            if (tmpdrow == null)
                            {
                                m_returnCmdList.Add(string.Format("  未查询到编号为:{0}的套餐信息", _packageNo));
                                return;
                            }
                            var dlist = _dishService.GetDishGroupsDetail(tmpdrow["dishno"].TryStr());
                            if (dlist == null || dlist.Rows.Count == 0)
                            {
                                m_returnCmdList.Add(string.Format("  未查询到编号为:{0}的套餐明细信息", _packageNo));
                                return;
                            }
                            // The number of default (ch_default "Y") detail rows sets how many
                            // component lines close the package.
                            _suitnum = dlist.Rows.OfType<DataRow>().Where(x => x["ch_default"].TryStr() == "Y").Count();
                            var tmpsdrow = dlist.Rows.OfType<DataRow>().FirstOrDefault(x => x["dcbno"].TryStr() == _dishData.DishNo);
                            if (tmpsdrow == null)
                            {
                                m_returnCmdList.Add(string.Format("  未查询到套餐[{0}]的对应菜品明细[{1}]信息", _packageNo, _dishData.DishNo));
                                return;
                            }
                            if (tmpsdrow["num_num"].TryDec() == 0)
                            {
                                m_returnCmdList.Add(string.Format("  套餐[{0}]的对应菜品明细[{1}]的数量为0", _packageNo, _dishData.DishNo));
                                return;
                            }
                            // Package quantity is the first component's quantity divided by its
                            // per-package amount, truncated to an integer. Example: quantity 4
                            // with num_num 2 gives 2 packages, and quantity 3 with num_num 2 gives
                            // 1.
                            _count = (int)(_dishData.Qty / tmpsdrow["num_num"].TryDec());
                            _num = 0;
                        }
                        _num++;
                        // After the last expected component line, a copy of that line becomes the
                        // header dish. It gets the package number, flag P, the package quantity
                        // and an empty taste, and is inserted ahead of the component lines.
                        // Example: with 3 default items it goes 3 places before the end, right
                        // before the package's three component lines.
                        if (_num >= _suitnum)
                        {
                            var _pm = Serial.Copy(_dishData) as DcbDishData;
                            _pm.DishNo = _dishData.PackageNo;
                            _pm.SuitFlag = "P";
                            _pm.Qty = _count;
                            _pm.Taste = "";
                            _dishList.Insert(_dishList.Count - _suitnum, _pm);
                            _num = 0;
                            _packageNo = "";
                            _count = 1;
                        }
                    }
                }

                if (_packNofindList.Count > 0)
                {
                    m_returnCmdList.Add("点菜失败：");
                    m_returnCmdList.AddRange(_packNofindList);
                    return;
                }
                string _operID = GetOperatorID();
                // Dishes are grouped by the table number on each dish line, not by the table in
                // line two, in order of first appearance. Each table gets its own order call and
                // its own success or failure reply line.
                foreach (var _item in _dishList.Select(x => x.TableNo).Distinct().ToList())
                {
                    _tableNo = _item;
                    var _data = _dishList.FindAll(x => x.TableNo == _tableNo);
                    var _rs = OrderDish("", _tableNo, _data, _operID, _remark);
                    if (_rs.Data)
                    {
                        m_returnCmdList.Add("点菜成功");
                    }
                    else
                    {
                        m_returnCmdList.Add("点菜失败：");
                        m_returnCmdList.Add(_rs.ErrMessage);
                    }
                }

            }
            catch (Exception ex)
            {
                m_returnCmdList.Add("点菜失败：");
                m_returnCmdList.Add(ex.Message);
                Logger.LogPRIVATO("orderdish:" + ex.Message);
            }
        }
        /// <summary>
        /// DXFD sends the whole trimmed 7-character field as the table number, unlike the handlers
        /// that cut it to four characters.
        /// </summary>
        void PrintNote()
        {
            string _cmdLs = m_receivedCmdList[1];
            int _pos = 0; int _len = 0;
            _len = 7;
            string _tableNo = _cmdLs.Substring(_pos, _len).Trim();
            _pos = _pos + _len + 1;
            if (string.IsNullOrEmpty(_tableNo))
            {
                m_returnCmdList.Add("  请先输入台号^_^");
                return;
            }
            var _sqlResult = PrintNote(_tableNo);
            if (_sqlResult.Data)
            {

                m_returnCmdList.Add("  总单已打印 ^_^");
            }
            else
            {
                m_returnCmdList.Add(_sqlResult.ErrMessage);
            }
        }
        /// <summary>
        /// DJZD also uses the whole trimmed 7-character field and calls BillAdvancePrint with that
        /// table number.
        /// </summary>
        void PrintBill()
        {
            string _cmdLs = m_receivedCmdList[1];
            int _pos = 0; int _len = 0;
            _len = 7;
            string _tableNo = _cmdLs.Substring(_pos, _len).Trim();
            _pos = _pos + _len + 1;
            if (string.IsNullOrEmpty(_tableNo))
            {
                m_returnCmdList.Add("  请先输入台号^_^");
                return;
            }
            var _operId = GetOperatorID();
            var _sqlResult = PrintBill(_tableNo);
            if (_sqlResult.Data)
            {
                m_returnCmdList.Add("预结账单已打印");
            }
            else
            {
                m_returnCmdList.Add(_sqlResult.ErrMessage);
            }
        }
        /// <summary>
        /// TC layout: table (7), dish number (10, leading zeros removed), quantity (8, integer), a
        /// skipped 4-character field and a reason (10), each followed by one separator character.
        /// </summary>
        void DishBack()
        {
            string _cmdLs = m_receivedCmdList[1];
            int _pos = 0; int _len = 0;
            _len = 7;
            string _TableNo = _cmdLs.Substring(_pos, _len).Trim();
            _pos = _pos + _len + 1;
            _len = 10;
            string _dishNo = TrimPrefix0(_cmdLs.Substring(_pos, _len).Trim());
            _pos = _pos + _len + 1;
            _len = 8;
            int _backSumN = _cmdLs.Substring(_pos, _len).Trim().TryInt();
            _pos = _pos + _len + 1;
            _len = 4;
            _pos = _pos + _len + 1;
            _len = 10;
            string _reason = _cmdLs.Substring(_pos, _len).Trim();//退菜原因
            _pos = _pos + _len + 1;

            if (string.IsNullOrEmpty(_TableNo))
            {
                m_returnCmdList.Add("  请先输入台号^_^");
                return;
            }
            if (string.IsNullOrEmpty(_dishNo))
            {
                m_returnCmdList.Add("  请输入菜品号^_^");
                return;
            }
            string _operID = GetOperatorID();
            var _sqlResult = ReturnDish(_TableNo, _dishNo, _backSumN, _reason, _operID);
            m_returnCmdList.Add(string.Format("{0}", _sqlResult.Data ? _TableNo + "台退菜成功" : _sqlResult.ErrMessage));
            // On success a second line follows, made of the service's message text and the
            // returned quantity with two decimals. Example: 2 becomes "2.00". The reply then has
            // three lines.
            if (_sqlResult.Data)
            {
                m_returnCmdList.Add(string.Format("{0} 数量{1}已退", _sqlResult.ErrMessage, _backSumN.ToString("0.00")));
            }
        }
        /// <summary>
        /// ZC layout: table (7), dish number (10), two skipped fields of 8 and 4, a 7-character
        /// type field and an 8-character reason, each followed by one separator. The reason reaches
        /// PresentDish as its last argument and is stored there as Flowno.
        /// </summary>
        void DishPresent()
        {
            string _cmdLs = m_receivedCmdList[1];
            int _pos = 0; int _len = 0;
            _len = 7;
            string _TableNo = _cmdLs.Substring(_pos, _len).Trim();
            _pos = _pos + _len + 1;
            _len = 10;
            string _dishNo = TrimPrefix0(_cmdLs.Substring(_pos, _len).Trim());
            _pos = _pos + _len + 1;
            _len = 8;
            _pos = _pos + _len + 1;
            _len = 4;
            _pos = _pos + _len + 1;
            _len = 7;
            string _sendType = _cmdLs.Substring(_pos, _len).Trim();
            _pos = _pos + _len + 1;
            _len = 8;
            string _reason = _cmdLs.Substring(_pos, _len).Trim();//赠菜原因
            _pos = _pos + _len + 1;

            if (string.IsNullOrEmpty(_TableNo))
            {
                m_returnCmdList.Add("  请先输入台号^_^");
                return;
            }
            if (string.IsNullOrEmpty(_dishNo))
            {
                m_returnCmdList.Add("  请输入菜品号^_^");
                return;
            }
            string _operID = GetOperatorID();
            var _sqlResult = PresentDish(_TableNo, _dishNo, _operID, _reason);
            m_returnCmdList.Add(string.Format("{0}{1}", _TableNo, _sqlResult.Data ? "台菜品赠送成功！" : "台菜品赠送失败！"));
            if (!_sqlResult.Data)
            {
                // The failure detail is added only when GetByteCount reports it shorter than 20,
                // so longer messages leave just the failure line.
                if (_sqlResult.ErrMessage.GetByteCount() < 20)
                {
                    m_returnCmdList.Add(_sqlResult.ErrMessage);
                }
            }
        }
        #endregion

        #region 催单,查询账单
        /// <summary>
        /// ZZCC layout: a 7-character table field. The failure line always gives the same advice to
        /// check the table is open and has dishes, without the service's own error text.
        /// </summary>
        void TableHurry()
        {
            string _cmdLs = m_receivedCmdList[1];
            int _pos = 0; int _len = 0;
            _len = 7;
            string _TableNo = _cmdLs.Substring(_pos, _len).Trim();
            _pos = _pos + _len + 1;
            if (string.IsNullOrEmpty(_TableNo))
            {
                m_returnCmdList.Add("  请先输入台号^_^");
                return;
            }
            string _operId = GetOperatorID();
            var _sqlResult = UrgeDishes("", _TableNo, _operId);
            m_returnCmdList.Add(string.Format("{0}{1}", _TableNo, _sqlResult.Data ? "台催菜成功" : "台催菜失败"));
            if (_sqlResult.Data)
            {
                m_returnCmdList.Add("已经通知厨房");
            }
            else
            {
                m_returnCmdList.Add("请确认是否已开台或点菜");
            }
        }
        /// <summary>
        /// CPCC layout: table (7) and dish number (5, leading zeros removed). On failure the
        /// service's error text is sent back as the second line.
        /// </summary>
        void DishHurry()
        {
            string _cmdLs = m_receivedCmdList[1];
            int _pos = 0; int _len = 0;
            _len = 7;
            string _TableNo = _cmdLs.Substring(_pos, _len).Trim();
            _pos = _pos + _len + 1;
            _len = 5;
            string _dishNo = TrimPrefix0(_cmdLs.Substring(_pos, _len).Trim());
            _pos = _pos + _len + 1;
            if (string.IsNullOrEmpty(_TableNo))
            {
                m_returnCmdList.Add("  请先输入台号^_^");
                return;
            }
            if (string.IsNullOrEmpty(_dishNo))
            {
                m_returnCmdList.Add("  请输入菜品号^_^");
                return;
            }
            string _operId = GetOperatorID();
            var _sqlResult = Urge("", _TableNo, _dishNo, _operId);
            m_returnCmdList.Add(string.Format("{0}{1}", _TableNo, _sqlResult.Data ? "台催菜成功" : "台催菜失败"));
            if (_sqlResult.Data)
            {
                m_returnCmdList.Add("已经通知厨房！");
            }
            else
            {
                m_returnCmdList.Add(_sqlResult.ErrMessage);
            }
        }
        /// <summary>
        /// CLCC layout: table (7) and a 10-character class number. Neither is checked for being
        /// empty before the call.
        /// </summary>
        void ClassHurry()
        {
            string _cmdLs = m_receivedCmdList[1];
            int _pos = 0; int _len = 0;
            _len = 7;
            string _TableNo = _cmdLs.Substring(_pos, _len).Trim();
            _pos = _pos + _len + 1;
            _len = 10;
            string _clsno = _cmdLs.Substring(_pos, _len).Trim();
            _pos = _pos + _len + 1;
            string _operId = GetOperatorID();
            var _sqlResult = UrgeClass("", _TableNo, _clsno, _operId);
            m_returnCmdList.Add(string.Format("{0}{1}", _TableNo, _sqlResult.Data ? "台催菜成功" : "台催菜失败"));
            if (_sqlResult.Data)
            {
                m_returnCmdList.Add("已经通知厨房！");
            }
            else
            {
                m_returnCmdList.Add(_sqlResult.ErrMessage);
            }
        }
        /// <summary>
        /// Looks up the table's bill. When it succeeds, ErrMessage carries "dishCount|amount" and
        /// Data2 the dish rows. The summary and one segment per dish are joined with "\r" into a
        /// single reply line.
        /// </summary>
        void QueryBill()
        {
            try
            {

                string _cmdLs = m_receivedCmdList[1];
                int _pos = 0; int _len = 0;
                _len = 7;
                string _TableNo = _cmdLs.Substring(_pos, _len).Trim();
                _pos = _pos + _len + 1;
                if (string.IsNullOrEmpty(_TableNo))
                {
                    m_returnCmdList.Add("  请先输入台号^_^");
                    return;
                }
                m_returnCmdList.Add(string.Format("{0} 台账单：", _TableNo));
                var _sqlResult = new SQLResult<bool>();
                TableManageTable _tableManage = new TableManageTable();
                _tableManage.TableNo = _TableNo;
                BillService _billService = new BillService();
                _sqlResult = _billService.BillQuery(_tableManage);
                // A failed query, or a message that does not split into exactly two parts, is sent
                // back as it is and no dish lines are listed.
                if (!_sqlResult.Data || _sqlResult.ErrMessage.Split('|').Length != 2)
                {
                    m_returnCmdList.Add(_sqlResult.ErrMessage);
                    return;
                }
                var arr = _sqlResult.ErrMessage.Split('|');
                string _rs = string.Format("共{0}道菜{1}元", arr[0].TryInt(), arr[1].TryDec());
                if (_sqlResult.Data2 != null)
                {
                    var _billData = _sqlResult.Data2 as List<DCBDish>;
                    if (_billData != null && _billData.Count > 0)
                    {
                        foreach (var _triNg in _billData)
                        {
                            // Each segment reads "dishNo(name)   qty  amount". Quantity is NumNum
                            // minus NumBack. Amount is (quantity × price + extra charge) ×
                            // discount × 0.01, with a missing discount counted as 100. Example: 2
                            // ordered, 0 returned, price 30, extra 5, discount 90 gives 2.00 and
                            // 58.50.
                            _rs = _rs + "\r" + _triNg.ChDishno + "(" + _triNg.VchDishName + ")   " + (_triNg.NumNum - _triNg.NumBack).ToString("0.00") + "  " + (((_triNg.NumNum - _triNg.NumBack) * _triNg.NumPrice + _triNg.NumPriceAdd) * (_triNg.IntDiscount == null ? 100 : _triNg.IntDiscount.Value) * 0.01m).ToString("0.00");
                        }
                    }
                }
                m_returnCmdList.Add(_rs);
            }
            catch (Exception ex)
            {
                Logger.LogPRIVATO(string.Format("QueryBill:[{0}]", ex.Message));
            }
        }
        /// <summary>
        /// Returns the whole string as one element when it fits within byteCount bytes, as counted
        /// by GetByteCount. Otherwise it keeps taking GetSubStr(byteCount) prefixes until the
        /// remaining text fits, and adds that remainder last.
        /// </summary>
        List<string> SplitByLength(string s, int byteCount = 20)
        {
            var list = new List<string>();
            if (s.GetByteCount() <= byteCount)
            {
                list.Add(s);
                return list;
            }
            do
            {
                string tmp = s.GetSubStr(byteCount);
                list.Add(tmp);
                s = s.Substring(tmp.Length);
            } while (s.GetByteCount() > byteCount);
            list.Add(s);
            return list;
        }
        /// <summary>
        /// GT layout: table (7) and dish number (5, leading zeros removed). DishMakeOut is called
        /// with an empty flow number.
        /// </summary>
        void DishOut()
        {
            try
            {
                string _cmdLs = m_receivedCmdList[1];
                int _pos = 0; int _len = 0;
                _len = 7;
                string _TableNo = _cmdLs.Substring(_pos, _len).Trim();
                _pos = _pos + _len + 1;
                _len = 5;
                string _dishNo = TrimPrefix0(_cmdLs.Substring(_pos, _len).Trim());
                _pos = _pos + _len + 1;
                if (string.IsNullOrEmpty(_TableNo))
                {
                    m_returnCmdList.Add("  请先输入台号^_^");
                    return;
                }
                if (string.IsNullOrEmpty(_dishNo))
                {
                    m_returnCmdList.Add("  请输入菜品号^_^");
                    return;
                }
                string _flowno = "";
                string _operId = GetOperatorID();
                var _sqlResult = DishMakeOut("", _TableNo, _dishNo, _operId);
                m_returnCmdList.Add(string.Format("{0}台{1}{2}", _TableNo, _flowno, _sqlResult.Data ? "  划菜成功^_^" : "划菜失败"));
                if (!_sqlResult.Data)
                {
                    // A failure message under 50 bytes is sent whole. A longer one is cut to its
                    // first 25 characters, with "..." added.
                    if (_sqlResult.ErrMessage.GetByteCount() < 50)
                    {
                        m_returnCmdList.Add(_sqlResult.ErrMessage);
                    }
                    else
                    {
                        m_returnCmdList.Add(_sqlResult.ErrMessage.Substring(0, 25) + "...");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogPRIVATO(string.Format("QueryTableAll:[{0}]", ex.Message));
            }
        }
        #endregion

        #region 查询台
        /// <summary>
        /// KXHZ needs no fields. Each row from GetAllEmptyTable becomes "area guests人", cut or
        /// padded with spaces to 15 bytes by GetByteCount, followed by the free-table marker and
        /// the cc count. This keeps the counts in one column.
        /// </summary>
        void QueryTableAll()
        {
            try
            {
                DinnerTableServicecs _dts = new DinnerTableServicecs();
                var tbl = _dts.GetAllEmptyTable("");
                if (tbl == null || tbl.Rows.Count == 0)
                {
                    m_returnCmdList.Add("没有空台！");
                    return;
                }
                foreach (DataRow dr in tbl.Rows)
                {
                    string _rs = string.Format("{0} {1}人", dr["vch_areaname"].TryStr(), dr["int_person"].TryInt());
                    if (_rs.GetByteCount() > 15)
                    {
                        _rs = _rs.GetSubStr(15);
                    }
                    if (_rs.GetByteCount() < 15)
                    {
                        _rs = _rs + "".PadRight(15 - _rs.GetByteCount());
                    }
                    m_returnCmdList.Add(_rs + "空" + dr["cc"].TryInt().ToString());
                }
            }
            catch (Exception ex)
            {
                Logger.LogPRIVATO(string.Format("QueryTableAll:[{0}]", ex.Message));
            }
        }
        /// <summary>
        /// LBKX layout: a 2-character table-type number. The header takes the type name as it
        /// stands after the search and the free count from ErrMessage. The table numbers follow on
        /// one comma-separated line.
        /// </summary>
        void QueryTableClass()
        {
            try
            {
                string _cmdLs = m_receivedCmdList[1];
                int _pos = 0; int _len = 0;
                _len = 2;
                string _clsno = _cmdLs.Substring(_pos, _len).Trim().TryStr();
                _pos = _pos + _len + 1;
                DinnerTableServicecs _dts = new DinnerTableServicecs();
                var _tableType = new TableManageType()
                {
                    TableTypeNo = _clsno
                };
                var _sqlResult = _dts.SearchFreeTablesByType(_tableType);
                if (!_sqlResult.Data)
                {
                    m_returnCmdList.Add(_sqlResult.ErrMessage);
                    return;
                }
                m_returnCmdList.Add(string.Format("{0}共空{1}台: ", _tableType.TableTypeName, _sqlResult.ErrMessage));
                var _data = _sqlResult.Data2 as List<string>;
                if (_data == null || _data.Count == 0)
                {
                    return;
                }
                StringBuilder d = new StringBuilder();
                foreach (var tm in _data)
                {
                    string _rs = string.Format(",{0}", tm);
                    d.Append(_rs);
                }
                // Each item was added with a leading comma, and Substring(1) removes only the
                // first one. The list is known to be non-empty at this point.
                m_returnCmdList.Add(d.ToString().Substring(1));
            }
            catch (Exception ex)
            {
                Logger.LogPRIVATO(string.Format("QueryTableClass:[{0}]", ex.Message));
            }
        }
        /// <summary>
        /// THKX layout: a 4-character table number. An empty ch_billno means the table is free, and
        /// any bill number means it is occupied.
        /// </summary>
        void QueryTableNo()
        {
            string _cmdLs = m_receivedCmdList[1];
            int _pos = 0; int _len = 0;
            _len = 4;
            string _tableNo = _cmdLs.Substring(_pos, _len).Trim();
            _pos = _pos + _len + 1;
            if (string.IsNullOrEmpty(_tableNo))
            {
                m_returnCmdList.Add("  请先输入台号^_^");
                return;
            }
            try
            {
                m_returnCmdList.Add(string.Format("{0}台目前状态:", _tableNo));
                DinnerTableServicecs _dts = new DinnerTableServicecs();
                var tbl = _dts.GetTableInfos(_tableNo);
                if (tbl == null || tbl.Rows.Count == 0)
                {
                    m_returnCmdList.Add(string.Format(" 台号{0}不存在^_^", _tableNo));
                    return;
                }
                string _rs = "";
                if (tbl.Rows[0]["ch_billno"].TryStr() == "")
                {
                    _rs = "空闲";
                }
                else
                {
                    _rs = "占用";
                }
                m_returnCmdList.Add(_rs);
            }
            catch (Exception ex)
            {
                Logger.LogPRIVATO(string.Format("QueryTableNo:[{0}]", ex.Message));
            }
        }
        void QueryBook()
        {
        }
        /// <summary>
        /// Reads a 4-character booking number and a 7-character time field separated by one
        /// character.
        /// </summary>
        void QueryTableBook()
        {
            string _cmdLs = m_receivedCmdList[1];
            int _pos = 0; int _len = 0;
            _len = 4;
            string _bookNo = _cmdLs.Substring(_pos, _len).Trim();
            _pos = _pos + _len + 1;
            _len = 7;
            string _btime = _cmdLs.Substring(_pos, _len).Trim();
            _pos = _pos + _len + 1;
        }
        /// <summary>
        /// Reads a 1-character state, then 7-character table and session fields and an 8-character
        /// mark id, each followed by one separator.
        /// </summary>
        void BookArrive()
        {
            string _cmdLs = m_receivedCmdList[1];
            int _pos = 0; int _len = 0;
            _len = 1;
            string _bookState = _cmdLs.Substring(_pos, _len).Trim();
            _pos = _pos + _len + 1;
            _len = 7;
            string _tableNo = _cmdLs.Substring(_pos, _len).Trim();
            _pos = _pos + _len + 1;
            _len = 7;
            string _session = _cmdLs.Substring(_pos, _len).Trim();
            _pos = _pos + _len + 1;
            _len = 8;
            string _markid = _cmdLs.Substring(_pos, _len).Trim();
            _pos = _pos + _len + 1;
        }
        #endregion
        #region 沽清，消息处理
        /// <summary>
        /// GQLB needs no fields. It replies with a count line and then one comma-separated line of
        /// "name(余remaining)". The remaining amount uses the "0.##" format, so 2.50 shows as 2.5
        /// and 3.00 as 3.
        /// </summary>
        void QueryDishWarn()
        {
            try
            {
                OrderService _orderService = new OrderService();
                var tbl = _orderService.GetDishWarn();
                if (tbl == null || tbl.Rows.Count == 0)
                {
                    m_returnCmdList.Add("没有沽清菜品");
                    return;
                }
                m_returnCmdList.Add(string.Format("沽清共{0}个:", tbl.Rows.Count));
                StringBuilder s = new StringBuilder();
                foreach (DataRow dr in tbl.Rows)
                {
                    string _rs = string.Format(",{0}(余{1})", dr["vch_dishname"].TryStr(), dr["numend"].TryDec().ToString("0.##"));
                    s.Append(_rs);
                }
                m_returnCmdList.Add(s.ToString().Substring(1));
            }
            catch (Exception ex)
            {
                Logger.LogPRIVATO(string.Format("QueryDishWarn:[{0}]", ex.Message));
            }
        }
        /// <summary>
        /// Reads a 4-character table number and a 7-character message field separated by one
        /// character.
        /// </summary>
        void MessageHandle()
        {
            string _cmdLs = m_receivedCmdList[1];
            int _pos = 0; int _len = 0;
            _len = 4;
            string _tableNo = _cmdLs.Substring(_pos, _len).Trim();
            _pos = _pos + _len + 1;
            _len = 7;
            string _msg = _cmdLs.Substring(_pos, _len).Trim();
            _pos = _pos + _len + 1;
        }
        /// <summary>
        /// Reads table (7), dish number (5, leading zeros removed), a 10-character flow number and
        /// an 8-character weight, each followed by one separator.
        /// </summary>
        void DishWeight()
        {
            string _cmdLs = m_receivedCmdList[1];
            int _pos = 0; int _len = 0;
            _len = 7;
            string _TableNo = _cmdLs.Substring(_pos, _len).Trim();
            _pos = _pos + _len + 1;
            _len = 5;
            string _dishNo = TrimPrefix0(_cmdLs.Substring(_pos, _len).Trim());
            _pos = _pos + _len + 1;
            _len = 10;
            string _flowno = _cmdLs.Substring(_pos, _len).Trim();
            _pos = _pos + _len + 1;
            _len = 8;
            decimal _weight = _cmdLs.Substring(_pos, _len).Trim().TryDec();
            _pos = _pos + _len + 1;
        }
        #endregion
        #region 服务层重写

        /// <summary>
        /// Service wrapper for opening a table. A guest count at or below zero becomes 1 before the
        /// call. The operator code goes into OperId, and the billno and uuid arguments are not
        /// passed on.
        /// </summary>
        public SQLResult<bool> OpenTable(string uuid, string billno, string tableNo, int preson, string operCode, string waiter, string memo)
        {
            var _sqlResult = new SQLResult<bool>();
            preson = preson <= 0 ? 1 : preson;
            if (preson <= 0)
            {
                _sqlResult.ErrMessage = "人数必须大于0";
                return _sqlResult;
            }
            DinnerTableServicecs _dts = new DinnerTableServicecs();
            _sqlResult = _dts.OpenTable(new TableManageOpenTable()
            {
                TableNo = tableNo,
                Memo = memo,
                PersonCount = preson.ToString(),
                Waiter = waiter,
                OperId = operCode
            });
            return _sqlResult;
        }
        /// <summary>
        /// Cancels the open table with only the operator and the table number. The uuid and billNo
        /// arguments are not passed on.
        /// </summary>
        public SQLResult<bool> CancelOpenedTable(string uuid, string tableNo, string billNo, string operId)
        {
            var _sqlResult = new SQLResult<bool>();
            DinnerTableServicecs _dts = new DinnerTableServicecs();
            _sqlResult = _dts.CancelOpenedTable(new TableManageTable()
            {
                OperId = operId,
                TableNo = tableNo
            });
            return _sqlResult;
        }
        /// <summary>
        /// The first table argument becomes MainTableNo and the second SubTableNo. UnionTable
        /// passes its second request field as the main table.
        /// </summary>
        public SQLResult<bool> MergeTable(string uuid, string mainTableNo, string subTableNo, string operId)
        {
            var _sqlResult = new SQLResult<bool>();
            DinnerTableServicecs _dts = new DinnerTableServicecs();
            _sqlResult = _dts.MergeTable(new TableManageMergeTable()
            {
                OperId = operId,
                MainTableNo = mainTableNo,
                SubTableNo = subTableNo
            });
            return _sqlResult;
        }
        public SQLResult<bool> ChangeTable(string uuid, string originalTableNo, string newTableNo, string operId)
        {
            var _sqlResult = new SQLResult<bool>();
            DinnerTableServicecs _dts = new DinnerTableServicecs();
            _sqlResult = _dts.ChangeTable(new TableManageChangeTable()
            {
                NewTableNo = newTableNo,
                OriginalTableNo = originalTableNo,
                OperId = operId
            });
            return _sqlResult;
        }
        /// <summary>
        /// Only memo, operator, guest count, table and waiter reach the service. The waiter is sent
        /// as WaiterOrWorkNo.
        /// </summary>
        public SQLResult<bool> ModifyOpenedTable(string uuid, string tableNo, int preson, string bookNo, string operCode, string markid, string waiter, string memo)
        {
            var _sqlResult = new SQLResult<bool>();
            DinnerTableServicecs _dts = new DinnerTableServicecs();
            _sqlResult = _dts.ModifyOpenedTable(new TableManageModifyOpenedTable()
            {
                Memo = memo,
                OperId = operCode,
                PersonCount = preson,
                TableNo = tableNo,
                WaiterOrWorkNo = waiter
            });
            return _sqlResult;
        }
        SQLResult<bool> PrintBill(string tableNo)
        {
            var _sqlResult = new SQLResult<bool>();
            BillService _billService = new BillService();
            _sqlResult = _billService.BillAdvancePrint(new TableManageTable()
            {
                TableNo = tableNo,
            });
            return _sqlResult;
        }
        /// <summary>
        /// Prints the full order slip for an open table. It fails without printing if the table has
        /// no row or if its ch_billno is empty, meaning not opened. Otherwise it sends
        /// "billno,table,3" in a "paramsStr" JSON property to MobileHelper.BillPrint and returns
        /// that call's result as Data.
        /// </summary>
        SQLResult<bool> PrintNote(string tableNo)
        {
            var _sqlResult = new SQLResult<bool>();
            DinnerTableServicecs _dts = new DinnerTableServicecs();
            var tbl = _dts.GetTableInfos(tableNo);
            if (tbl == null || tbl.Rows.Count == 0)
            {
                _sqlResult.Data = false;
                _sqlResult.ErrMessage = string.Format("未找到餐桌[{0}]数据", tableNo);
                return _sqlResult;
            }

            string _billNo = tbl.Rows[0]["ch_billno"].TryStr().Trim();
            if (_billNo == "")
            {
                _sqlResult.Data = false;
                _sqlResult.ErrMessage = string.Format("餐桌[{0}]尚未开台,无法打印总单", tableNo);
                return _sqlResult;
            }
            try
            {
                var printInfo = _billNo + "," + tableNo + ",3";
                var pamJp = new JObject();
                pamJp.Add("paramsStr", JToken.FromObject(printInfo));
                var _rs = MobileHelper.BillPrint.Invoke(pamJp);
                _sqlResult.Data = _rs;
            }
            catch (Exception ex)
            {
                Logger.LogPRIVATO(string.Format("餐桌[{0}]打印总单出错:{1}", tableNo, ex.ToString()));
                _sqlResult.Data = false;
                _sqlResult.ErrMessage = "打印总单出错:" + ex.Message;
            }
            return _sqlResult;
        }
        /// <summary>
        /// Builds one confirm-order action for one table. Each dish becomes an OrderDish priced
        /// from its DCB number, package components get their package price, and each 3-character
        /// taste code adds a type-4 memo line. DishCount is the number of dish lines passed in, so
        /// the added memo lines are not counted. Any exception is reported through ErrMessage.
        /// </summary>
        SQLResult<bool> OrderDish(string uuid, string tableNo, List<DcbDishData> dishList, string operId, string remark)
        {
            var _sqlResult = new SQLResult<bool>();
            try
            {
                OrderService _orderService = new OrderService();
                DishService _dishService = new DishService();
                var _memoDt = _dishService.GetDishMemo("");
                OrderActionConfirmOrder _orderOrderAction = new OrderActionConfirmOrder();
                _orderOrderAction.OperId = operId;
                _orderOrderAction.OperTime = DateTime.Now;
                _orderOrderAction.TableNo = tableNo;
                _orderOrderAction.MachineCode = m_dcbNo;
                _orderOrderAction.FastFoodFlag = "1";//0相当于是外卖
                _orderOrderAction.DishCount = dishList.Count;
                _orderOrderAction.Amount = 0;
                _orderOrderAction.Dishes = new List<OrderDish>();//菜单
                string _packDishNo = string.Empty;
                int _index = 1;
                foreach (var _item in dishList)
                {
                    var _dish = new OrderDish()
                    {
                        DishNo = _item.DishNo
                    };
                    // Name and price come from the first row found for the DCB dish number. If
                    // nothing is found they keep their defaults and the dish is still sent.
                    var tmp1 = _dishService.GetDishByDCBNo(_dish.DishNo);
                    if (tmp1 != null && tmp1.Rows.Count > 0)
                    {
                        _dish.DishName = tmp1.Rows[0]["vch_dishname"].TryStr().Trim();
                        _dish.Price = tmp1.Rows[0]["num_price1"].TryDec();
                    }
                    _dish.ChSpecialflag = "N";
                    // The wait flag is sent as the dish status. A null flag becomes "0", while an
                    // empty flag is sent as an empty string.
                    _dish.DishStatus = _item.WaitFlag == null ? "0" : _item.WaitFlag;
                    var _desc = "0";
                    _dish.DishType = _desc;
                    if (_item.PackageNo != "")//套菜
                    {
                        // A package header (type 1) records its back-end dish number for the
                        // component lookups that follow and restarts the component position at 1.
                        if (_item.PackageNo == _item.DishNo)
                        {
                            _dish.DishType = "1";
                            _packDishNo = tmp1.Rows[0]["ch_dishno"].TryStr().Trim();
                            _index = 1;
                        }
                        else
                        {
                            _dish.DishType = "2";
                            _dish.Price = 0;
                            var num = _dishService.GetDishGroupsDetail(_packDishNo);
                            if (num != null && num.Rows.Count > 0)
                            {
                                // A component (type 2) is priced from the detail row whose DCB
                                // number matches and whose int_suititem equals its position within
                                // the package, multiplied by its quantity. Without a match the
                                // price stays 0. Example: the second component looks for
                                // int_suititem 2.
                                var pg = num.Rows.OfType<DataRow>().FirstOrDefault(x => x["dcbno"].TryStr() == _item.DishNo && x["int_suititem"].TryInt() == _index);
                                if (pg != null)
                                {
                                    _dish.Price = pg["price"].TryDec() * _item.Qty;
                                }
                            }
                            _index++;
                        }
                    }
                    _dish.DoubleUnit = "0";
                    _dish.Num = _item.Qty;
                    _dish.PresentFlag = "0";
                    _dish.FLowId = _item.FlowNo;
                    _dish.TemporaryFlag = "0";
                    _orderOrderAction.Dishes.Add(_dish);
                    // Taste text is read as 3-character memo codes only when its length is a
                    // multiple of 3. Example: "001002" gives codes 001 and 002, while a length
                    // such as 4 ignores the taste. Codes missing from the memo table are dropped.
                    if (!string.IsNullOrEmpty(_item.Taste) && (_item.Taste.Length % 3 == 0))
                    {
                        int index = _item.Taste.Length / 3;
                        for (int i = 0; i < index; i++)
                        {
                            //做法
                            string memeno = _item.Taste.Substring(i * 3, 3);
                            if (_memoDt != null && _memoDt.Rows.Count > 0)
                            {
                                var _arr = _memoDt.Rows.OfType<DataRow>().FirstOrDefault(x => x["ch_memono"].TryStr() == memeno);
                                if (_arr != null)
                                {
                                    OrderDish _dishZuoF = new OrderDish();
                                    _dishZuoF.DishType = "4";
                                    _dishZuoF.DishName = _arr["vch_memo"].TryStr();
                                    _dishZuoF.Price = _arr["num_price"].TryDec();
                                    _dishZuoF.Num = _item.Qty;
                                    _dishZuoF.DishNo = memeno;
                                    _orderOrderAction.Dishes.Add(_dishZuoF);
                                }
                            }
                        }
                    }
                }
                //备注是整单做法需要解析备注
                _orderOrderAction.Remark = remark;
                // The remark is decoded the same way. Found codes become memo names and unknown
                // codes are kept as they are, all joined with commas, and the outer commas are
                // trimmed. A remark whose length is not a multiple of 3 is sent unchanged.
                if (!string.IsNullOrEmpty(remark) && (remark.Length % 3 == 0))
                {
                    try
                    {
                        _orderOrderAction.Remark = "";
                        var len = remark.Length / 3;
                        for (int i = 0; i < len; i++)
                        {
                            string memeno = remark.Substring(i * 3, 3);
                            if (_memoDt != null && _memoDt.Rows.Count > 0)
                            {
                                var _arr = _memoDt.Rows.OfType<DataRow>().FirstOrDefault(x => x["ch_memono"].TryStr() == memeno);
                                if (_arr != null)
                                {
                                    _orderOrderAction.Remark = _orderOrderAction.Remark + _arr["vch_memo"].TryStr() + ",";
                                }
                                else
                                {
                                    _orderOrderAction.Remark = _orderOrderAction.Remark + memeno + ",";
                                }
                            }
                        }
                        _orderOrderAction.Remark = _orderOrderAction.Remark.Trim(',');
                    }
                    catch (Exception ex)
                    {
                        Logger.LogPRIVATO(string.Format("解析整单备注:{0} 转换做法名称出错:{1}", remark, ex.ToString()));
                        // If decoding throws, the raw remark is restored so the order still
                        // carries it.
                        _orderOrderAction.Remark = remark;
                    }
                }
                _sqlResult = _orderService.ConfirmOrder(_orderOrderAction);
                return _sqlResult;
            }
            catch (Exception ex)
            {
                _sqlResult.ErrMessage = ex.Message;
                return _sqlResult;
            }
        }
        /// <summary>
        /// The integer quantity is cast to decimal for the service. Any exception becomes
        /// ErrMessage, and Data stays as the new result object had it.
        /// </summary>
        public SQLResult<bool> ReturnDish(string tableNo, string dishNo, int returnQty, string reason, string operId)
        {
            var _sqlResult = new SQLResult<bool>();
            try
            {
                OrderRetuenDish _dish = new OrderRetuenDish();
                _dish.OperId = operId;
                _dish.DishNo = dishNo;
                _dish.Reason = reason;
                _dish.ReturnQty = (decimal)returnQty;
                _dish.TableNo = tableNo;
                OrderService _orderService = new OrderService();
                _sqlResult = _orderService.ReturnDish(_dish);
                return _sqlResult;
            }
            catch (Exception ex)
            {
                _sqlResult.ErrMessage = ex.Message;
                return _sqlResult;
            }
        }
        /// <summary>
        /// The last argument arrives as the reason text from DishPresent and is stored in Flowno of
        /// the present request.
        /// </summary>
        SQLResult<bool> PresentDish(string tableNo, string dishNo, string operId, string _flowNo)
        {
            var _sqlResult = new SQLResult<bool>();
            try
            {
                OrderRetuenDish _dish = new OrderRetuenDish();
                _dish.OperId = operId;
                _dish.DishNo = dishNo;
                _dish.TableNo = tableNo;
                _dish.Flowno = _flowNo;
                OrderService _orderService = new OrderService();
                _sqlResult = _orderService.PresentDish(_dish);
                return _sqlResult;
            }
            catch (Exception ex)
            {
                _sqlResult.ErrMessage = ex.Message;
                return _sqlResult;
            }
        }
        /// <summary>
        /// Urges every dish of the table through TableHasten.
        /// </summary>
        SQLResult<bool> UrgeDishes(string uuid, string tableNo, string operId)
        {
            var _sqlResult = new SQLResult<bool>();
            OrderService _orderService = new OrderService();
            _sqlResult = _orderService.TableHasten(tableNo, operId);
            return _sqlResult;
        }
        /// <summary>
        /// Urges one dish through DishHasten. The argument order there is table, operator, dish.
        /// </summary>
        SQLResult<bool> Urge(string uuid, string tableNo, string dishNo, string operId)
        {
            var _sqlResult = new SQLResult<bool>();
            OrderService _orderService = new OrderService();
            _sqlResult = _orderService.DishHasten(tableNo, operId, dishNo);
            return _sqlResult;
        }
        /// <summary>
        /// Urges a dish class through TypeHasten with table, operator and class number.
        /// </summary>
        SQLResult<bool> UrgeClass(string uuid, string tableNo, string clsno, string operId)
        {
            var _sqlResult = new SQLResult<bool>();
            OrderService _orderService = new OrderService();
            _sqlResult = _orderService.TypeHasten(tableNo, operId, clsno);
            return _sqlResult;
        }
        /// <summary>
        /// Marks a dish as served through DishMakeOut. DishOut always passes an empty flow number.
        /// </summary>
        public SQLResult<bool> DishMakeOut(string flowno, string tableNo, string dishNo, string operId)
        {
            var _sqlResult = new SQLResult<bool>();
            OrderService _orderService = new OrderService();
            _sqlResult = _orderService.DishMakeOut(new OrderActionDish()
            {
                DishNo = dishNo,
                TableNo = tableNo,
                OperId = operId,
                Flowno = flowno
            });
            return _sqlResult;
        }
        #endregion
    }
}
