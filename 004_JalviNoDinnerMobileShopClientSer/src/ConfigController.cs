/*
 * Serves HTTP GET endpoints that a device calls to register, log in, choose and bind a branch, and
 * download or upload base data. Most endpoints pack their query parameters into a
 * Request<DefaultRequest> and pass it to one of the two services built in the constructor.
 * DownloadData reads an optional "type|page" token and dispatches on the type. For dish data it
 * folds rows that share ID and TypeNo into one dish with a list of specs. For "PadPages" it builds
 * tablet menu pages, caches them in GlobalSettings.PadOrderDishPages and returns them a slice at a
 * time. NotifyShopUploadData reuses DownloadData page by page and posts each page to a remote
 * SaveData endpoint, and a GlobalSettings flag makes overlapping calls return the current progress
 * text instead.
 */
using QRCoder;
using JalviNo.Dinner.MobileShop.ClientMiddleware;
using JalviNo.Dinner.MobileShop.ClientMiddleware.Common;
using JalviNo.Dinner.MobileShop.ClientService.Util;
using JalviNo.Dinner.MobileShop.NetworkMiddleware;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Model;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Model.Pad;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.SocketInterface;
using JalviNo.SocketBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace JalviNo.Dinner.MobileShop.ClientService.ClientController
{
    /// <summary>
    /// Web API controller that also implements IConfig and ISocketServiceBase. Each instance gets
    /// its own pair of service objects from ServiceFactory, and the endpoints share no instance
    /// state beyond them; cross-call state such as the tablet page cache and the upload flag lives
    /// in GlobalSettings.
    /// </summary>
    public class ConfigController : ApiController, IConfig, ISocketServiceBase
    {
        /// <summary>
        /// Handles registration, login, branch list and binding, download-list checks and the
        /// notice-server lookup; every one of these endpoints forwards to it.
        /// </summary>
        private ISystemOperServices _systemOperServices = null;
        /// <summary>
        /// Supplies every base-data download used by DownloadData and IncrementDownloadData, and
        /// also the raw dish pages that EditPadDishPageInfo loops over.
        /// </summary>
        private IDownloadBaseData _downloadService = null;
        public ConfigController()
        {
            // Both services are resolved once per controller instance, so every action on that
            // instance goes through the same two objects.
            _systemOperServices = ServiceFactory.CreateService<ISystemOperServices>();
            _downloadService = ServiceFactory.CreateService<IDownloadBaseData>();
        }

        [HttpGet]
        public APIResult GetAppEposConfig()
        {
            // Makes no service call: State is set to true and Code carries this client's ID from
            // GlobalSettings.GetClientID, which a device can read before registering.
            APIResult result = new APIResult();

            result.State = true;
            result.Code = GlobalSettings.GetClientID();

            return result;

        }
        [HttpGet]
        public APIResult Regist(string uuid, string name, string deviceType = null)
        {

            // A caller that leaves out deviceType is registered as "EPos".
            if (deviceType == null)
            {
                deviceType = "EPos";
            }
            APIResult result = new APIResult();
            // Unlike Login and the branch calls, Regist sends the device data in the Request's own
            // fields rather than as JSON in Data.Content.
            var param = new Request<DefaultRequest>
            {
                DeviceId = uuid,
                DeviceName = name,
                DeviceType = deviceType
            };

            // The service's result replaces the empty one. Its Code is then overwritten with the
            // client ID, so Regist reports the same Code as GetAppEposConfig whatever the service
            // put there.
            result = _systemOperServices.Regist(param);
            result.Code = GlobalSettings.GetClientID();

            return result;

        }

        [HttpGet]
        public APIResult Login(string uuid, string id, string pwd, string appversion)
        {
            APIResult result = new APIResult();

            var param = new Request<DefaultRequest>();
            param.Data = new DefaultRequest();
            // The credentials travel as a JSON string in Data.Content with the lowercase keys id,
            // pwd, deviceno and appversion. The device id is sent only inside this JSON and not in
            // Request.DeviceId.
            param.Data.Content = Newtonsoft.Json.JsonConvert.SerializeObject(new { id = id, pwd = pwd, deviceno = uuid, appversion = appversion });
            result = _systemOperServices.Login(param);

            return result;
        }

        [HttpGet]
        public APIResult GetBranchList(string uuid, string id)
        {
            APIResult result = new APIResult();

            var param = new Request<DefaultRequest>();
            param.Data = new DefaultRequest();
            // Here the operator id is sent under the key "operid", not "id" as in Login.
            param.Data.Content = Newtonsoft.Json.JsonConvert.SerializeObject(new { operid = id, deviceno = uuid });
            result = _systemOperServices.GetBranchList(param);

            return result;
        }

        [HttpGet]
        public APIResult BindBranch(string uuid, string id, string branchno)
        {
            APIResult result = new APIResult();

            var param = new Request<DefaultRequest>();
            param.Data = new DefaultRequest();
            // Same JSON shape as GetBranchList, plus the branchno being bound.
            param.Data.Content = Newtonsoft.Json.JsonConvert.SerializeObject(new { operid = id, deviceno = uuid, branchno = branchno });
            result = _systemOperServices.BindBranch(param);

            return result;
        }

        [HttpGet]
        public APIResult CheckDownloadList(string uuid, string clientCacheVersion)
        {
            APIResult result = new APIResult();
            // The client's cached version goes in Request.Version, and the service decides from it
            // what the device still needs. NotifyShopUploadData calls the same service method and
            // reads its Data as a List<string> of data-type keys.
            var param = new Request<DefaultRequest>
            {
                DeviceId = uuid,
                Version = clientCacheVersion,
            };

            result = _systemOperServices.CheckDownloadList(param);

            return result;
        }

        /// <summary>
        /// 下载基础数据
        /// dataType支持格式：1、直接传"PrintProject"、"TableArea"等，代表服务器端解析，直接返回第一页数据
        ///                    2、传"PrintProject|1"、"TableArea|1"等，代表服务端解析，返回"|"前的数据，对应页码见"|"右边
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="dataType"></param>
        /// <param name="pageCnt"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult DownloadData(string uuid, string dataType, int pageCnt = 0)
        {
            // The result starts as State true so that the default branch and the fallback message
            // check below have a defined starting point. Every dispatched case then replaces the
            // whole object with the service's result.
            APIResult result = new APIResult();
            result.State = true;
            // A pageCnt of 0 or less leaves Request.PageSize at its default, because PageSize is
            // assigned only when the value is positive.
            int pageSize = pageCnt;
            int pageIndex = 1;
            // Splits "type|page" tokens. For example, "Tables|3" becomes dataType "Tables" with
            // page 3; "Tables|x" becomes "Tables" with page 1; and plain "Tables" stays page 1.
            // Any text after a second "|" is ignored.
            if (dataType.IndexOf("|") >= 0)
            {
                var arr = dataType.Split('|');
                if (arr.Length > 1)
                {
                    dataType = arr[0];
                    if (int.TryParse(arr[1], out pageIndex))
                    {

                    }
                    else
                    {
                        // int.TryParse sets the out value to 0 when it fails, so it has to be
                        // reset to 1 here or the request would ask for page 0.
                        pageIndex = 1;
                    }
                }
            }
            var param = new Request<DefaultRequest>
            {
                DeviceId = uuid,

            };
            param.PageIndex = pageIndex;
            if (pageSize > 0)
            {
                param.PageSize = pageSize;
            }
            // Holds the name of the service method that was called, for use in the fallback error
            // text once the switch has run.
            string interfaceErrorInfo = "";
            switch (dataType)
            {
                //打印方案
                case "PrintProject":
                    interfaceErrorInfo = "GetPrintProject";
                    result = _downloadService.GetPrintProject(param);
                    break;
                //桌台区域
                case "TableArea":
                    interfaceErrorInfo = "GetTableArea";
                    result = _downloadService.GetTableArea(param);
                    break;
                //桌台类型
                case "TableType":
                    interfaceErrorInfo = "GetTableType";
                    result = _downloadService.GetTableType(param);
                    break;
                //桌台
                case "Tables":
                    interfaceErrorInfo = "GetTables";
                    result = _downloadService.GetTables(param);
                    break;
                //桌台方位
                case "TableWay":
                    interfaceErrorInfo = "GetShareTableWayInfo";
                    result = _downloadService.GetShareTableWayInfo(param);
                    break;
                //菜品
                case "Dishinfos":
                    interfaceErrorInfo = "GetDishs";
                    result = _downloadService.GetDishs(param);
                    //step 04 分类处理
                    if (result != null && result.Data != null)
                    {
                        // Converts the untyped Data to typed PageDishModel rows by sending it
                        // through JSON and back.
                        var json = Newtonsoft.Json.JsonConvert.SerializeObject(result.Data);
                        var list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<PageDishModel>>(json);
                        // Rows fall into three groups: category "1", category "0", and rows with a
                        // blank category, which are the dishes merged below. A row with any other
                        // category value matches none of the three queries and is left out of the
                        // final list.
                        var bigList = list.Where(p => p.category == "1");
                        var smallList = list.Where(p => p.category == "0");
                        var allList = list.Where(p => string.IsNullOrWhiteSpace(p.category));

                        var cuoliDishInfo = new List<PageDishModel>();
                        foreach (var dishItem in allList)
                        {
                            //全拼转小写
                            if (!string.IsNullOrWhiteSpace(dishItem.piny))
                            {
                                // piny comes out lowercase or as an empty string, never null, for
                                // every merged dish.
                                dishItem.piny = dishItem.piny.ToLower();
                            }
                            else
                            {
                                dishItem.piny = "";
                            }
                            // A dish with no Code takes its ID as its Code.
                            if (string.IsNullOrWhiteSpace(dishItem.Code))
                            {
                                dishItem.Code = dishItem.ID;
                            }
                            //step 01 组合菜品
                            var matchDish = cuoliDishInfo.FirstOrDefault(d => d.ID == dishItem.ID && d.TypeNo == dishItem.TypeNo);
                            // Only the first occurrence of a key enters the output list, so its
                            // own Price and other fields are what the client sees on the dish
                            // itself. The rows are changed in place, not copied.
                            if (matchDish == null)
                            {
                                //一、菜品
                                cuoliDishInfo.Add(dishItem);
                                //二、菜品内容
                                //新增菜品时，才会给菜品的规格赋值
                                //除了有作法的菜，其它菜同一种类的多规格是5接口的下载数据及后台网站平台组合起来的，在这里重新组装一下
                                if (!string.IsNullOrWhiteSpace(dishItem.DishSpec))
                                {
                                    var dishSpecItem = new SpecModel();
                                    dishSpecItem.Name = dishItem.DishSpec;
                                    dishSpecItem.Price = dishItem.Price;
                                    dishSpecItem.SaleOut = dishItem.SaleOut;
                                    dishSpecItem.WarnCount = dishItem.WarnCount;
                                    dishSpecItem.DiscountInfo = dishItem.DiscountInfo;
                                    dishSpecItem.Promotions = dishItem.Promotions;
                                    dishSpecItem.bind_table_typenos = dishItem.bind_table_typenos;
                                    // A Spec list the service already filled is kept, and the new
                                    // entry is added after its items.
                                    if (dishItem.Spec == null)
                                    {
                                        dishItem.Spec = new List<SpecModel>();
                                    }
                                    dishItem.Spec.Add(dishSpecItem);
                                }

                            }
                            //存在菜品时，添加菜品的规格
                            else
                            {
                                // A duplicate row with a blank DishSpec adds nothing and is
                                // dropped.
                                if (!string.IsNullOrWhiteSpace(dishItem.DishSpec))
                                {
                                    var dishSpecItem = new SpecModel();
                                    dishSpecItem.Name = dishItem.DishSpec;
                                    dishSpecItem.Price = dishItem.Price;
                                    dishSpecItem.OldPrice = dishItem.OldPrice;
                                    dishSpecItem.SaleOut = dishItem.SaleOut;
                                    dishSpecItem.DiscountInfo = dishItem.DiscountInfo;
                                    dishSpecItem.Promotions = dishItem.Promotions;
                                    dishSpecItem.bind_table_typenos = dishItem.bind_table_typenos;
                                    if (matchDish.Spec == null)
                                    {
                                        matchDish.Spec = new List<SpecModel>();
                                    }
                                    matchDish.Spec.Add(dishSpecItem);
                                }

                            }
                        }
                        // The category rows are added after all merged dishes, category "1" rows
                        // first and then category "0" rows, each group in the order the service
                        // sent it.
                        if (bigList != null && bigList.Count() > 0)
                        {
                            cuoliDishInfo.AddRange(bigList);
                        }

                        if (smallList != null && smallList.Count() > 0)
                        {
                            cuoliDishInfo.AddRange(smallList);
                        }
                        // Data and DataCount now describe the merged list, not the raw rows. For
                        // example, three rows of the same dish plus one row of each category give
                        // DataCount 3. Code keeps the service's value, which the upload loop
                        // checks for "notend".
                        result.Data = cuoliDishInfo;
                        result.DataCount = cuoliDishInfo.Count;
                    }
                    break;
                //就餐方式 一品多吃
                case "EatWays":
                    interfaceErrorInfo = "GetEatWays";
                    result = _downloadService.GetEatWays(param);
                    break;
                //套餐
                case "Suits":
                    interfaceErrorInfo = "GetSuits";
                    result = _downloadService.GetSuits(param);
                    break;
                //配置(目前的配置有 餐位设置：是否启用、免费餐位数、按单/按人 ；手机点单密码； 外卖选项：支持退单）
                //在shop-loadsystemconfig
                case "PayConfig":
                    interfaceErrorInfo = "GetPayConfig";
                    result = _downloadService.GetPayConfig(param);
                    break;
                //餐位费
                case "TeaFee":
                    interfaceErrorInfo = "GetTeaFee";
                    result = _downloadService.GetTeaFee(param);
                    break;
                //公共做法(APP暂时不用)
                case "publicBehaviors":
                    interfaceErrorInfo = "GetPublicBehaviors";
                    result = _downloadService.GetPublicBehaviors(param);
                    break;
                //市别
                case "ShiBie":
                    interfaceErrorInfo = "GetShiBie";
                    result = _downloadService.GetShiBie(param);
                    break;
                //物料(产品系列)
                case "MaterialSeries":
                    interfaceErrorInfo = "GetMaterialSeries";
                    result = _downloadService.GetMaterialSeries(param);
                    break;
                //排号类型
                case "PaihaoTypes":
                    interfaceErrorInfo = "GetPaihaoTypes";
                    result = _downloadService.GetPaihaoTypes(param);
                    break;
                //权限
                case "Permission":
                    interfaceErrorInfo = "GetPermission";
                    result = _downloadService.GetPermission(param);
                    break;
                //仓库id
                case "WarehouseInfo":
                    interfaceErrorInfo = "GetWarehouseInfo";
                    result = _downloadService.GetWarehouseInfo(param);
                    break;
                //平板-菜品页面模板
                case "PadPages":
                    interfaceErrorInfo = "PadPages";
                    // Tablet menu pages are built here in this controller rather than fetched from
                    // the download service.
                    result = EditPadDishPageInfo(param);
                    break;
                //推荐人/橱柜设计师
                case "Marketers":
                    interfaceErrorInfo = "GetMarketers";
                    result = _downloadService.GetMarketers(param);
                    break;
                //菜品类型，如沽清菜等类型
                case "DishTypes":
                    interfaceErrorInfo = "GetDishTypes";
                    result = _downloadService.GetDishTypes(param);
                    break;
                // An unknown type key returns State false with a message saying the store has no
                // download interface for that type and suggesting a restart or an upgrade.
                default:
                    result.State = false;
                    result.Msg = $"门店未对接【{dataType}】下载接口！\r\n建议：重启【门店/APP】尝试升级或联系售后处理！";
                    break;
            }
            // When a service reports failure without a message, a message naming the service
            // method is added. PadPages gets its own fixed text because no IDownloadBaseData
            // method was involved.
            if (!result.State && string.IsNullOrWhiteSpace(result.Msg))
            {
                if (interfaceErrorInfo == "PadPages")
                {
                    result.Msg = "基础数据下载：中间服务编辑平板版式异常";
                }
                else
                {
                    result.Msg = string.Format("[IDownloadBaseData：{0}]接口报错", interfaceErrorInfo);
                }
            }
            return result;
        }

        /// <summary>
        /// Produces one slice of the tablet menu pages. If the global page cache is filled, it only
        /// slices it. Otherwise it pages through every dish, fetches layout templates from the
        /// remote server, builds pages per sub-category with CalcMenuPages, stores them in the
        /// cache and then slices.
        /// </summary>
        private APIResult EditPadDishPageInfo(Request<DefaultRequest> param)
        {
            APIResult result = new APIResult();
            result.State = true;
            result.Data = null;
            string code = "";

            try
            {
                // Once the cache has been filled further down, later calls take this branch and
                // fetch neither dishes nor templates again. If the cache read throws, the
                // exception is logged and the full rebuild below runs instead.
                if (GlobalSettings.PadOrderDishPages != null && GlobalSettings.PadOrderDishPages.Count > 0)
                {
                    result.Data = DownLoadOrderDishPages(param, out code);
                    result.Code = code;
                    ClientLogger.Info($"EditPadDishPageInfo: 通过缓存分页下载--para：{param.PageIndex}---result：{result.Code}");
                    return result;
                }
            }
            catch (Exception ex)
            {

                ClientLogger.Info($"EditPadDishPageInfo: 通过缓存分页下载--发生异常", ex);
            }
          
            try
            {
                List<PageDishModel> dataList = new List<PageDishModel>();
                // Pulls every dish page, starting at param.PageIndex, for as long as the service
                // answers Code "notend". A null response or any other Code stops the loop. A page
                // that has null Data adds nothing, but the loop still advances if the page says
                // "notend".
                while (true)
                {
                    var list = _downloadService.GetDishs(param);
                    if (list != null)
                    {
                        if (list.Data != null)
                        {
                            var json = Newtonsoft.Json.JsonConvert.SerializeObject(list.Data);
                            var dataListTemp = Newtonsoft.Json.JsonConvert.DeserializeObject<List<PageDishModel>>(json);
                            dataList.AddRange(dataListTemp);
                        }
                        if (list.Code == "notend")
                        {
                            param.PageIndex++;
                        }
                        else
                        {
                            break;
                        }

                        continue;
                    }

                    break;
                }
                // param belongs to the caller and was advanced by the loop, so it is put back to
                // page 1. As a result, the slice handed back after a rebuild is page 1 of the
                // cache.
                param.PageIndex = 1;
                if (dataList.Count > 0)
                {
                    //树型报表保留原来排序方式，原因如下：
                    //1)、浏览器登录时，PC平台点餐菜品排序顺序是按树型报表排序
                    //2)、若客户维护菜品时，设置按拼音（或规格）方式排序，浏览器将无法显示 临时菜
                    if ((
                        MobileCofingContext.Current.SetupProduct == ProductCodes.BeepClient
                        || MobileCofingContext.Current.SetupProduct == ProductCodes.BeperClient
                        || MobileCofingContext.Current.SetupProduct == ProductCodes.MobileClient)
                        || MobileCofingContext.Current.SetupProduct == ProductCodes.MobileClientTest)
                    {

                        // For these product codes the dishes are sorted by seriesno and then by
                        // TypeNo. OrderBy is a stable sort, so dishes with equal keys keep the
                        // order the service sent. Other products keep the service's order.
                        dataList = dataList.OrderBy(d => d.seriesno).ThenBy(d => d.TypeNo).ToList();

                    }
                    //变更平板菜品页面数据时，尝试扫描匹配菜品子类别编码
                    try
                    {
                        //获取浏览器接口配置菜单布局
                        string managerNetDishCategoryMenusApiUrl = "";
                        // The template server is the WWW address of either the test or the publish
                        // server, depending on ClientContext.IsTest.
                        if (ClientContext.IsTest)
                        {
                            managerNetDishCategoryMenusApiUrl = ClientContext.Config.TestServer.WWW;
                        }
                        else
                        {
                            managerNetDishCategoryMenusApiUrl = ClientContext.Config.PublishServer.WWW;
                        }
                        //需要传：企业编号（tenantcode，截取本机注册码）、门店编号（branchno，截取本机注册码 扩展编码开始到字符串结尾）
                        string tenantcode = GlobalSettings.GetClientID();
                        string branchno = "";
                        string txbranchno = "";
                        if ((
                       MobileCofingContext.Current.SetupProduct == ProductCodes.BeepClient
                       || MobileCofingContext.Current.SetupProduct == ProductCodes.BeperClient)
                       || MobileCofingContext.Current.SetupProduct == ProductCodes.MobileClient)
                        {
                            // For these three products the client ID is split in two. For example,
                            // "ABCDEFGH012" gives tenant code "ABCDEFGH" and branch "012", and
                            // "ABCDEFGH" alone gives branch "888". An ID shorter than 8 characters
                            // makes Substring throw, and the catch below only logs it.
                            txbranchno = tenantcode.Substring(0, 8);
                            //在本机注册码Length大于8情况下，对Index8处后续内容执行子字符串操作
                            if (tenantcode.Length > 8)
                            {
                                branchno = tenantcode.Substring(8, tenantcode.Length - 8);
                            }

                            if (string.IsNullOrEmpty(branchno))
                            {
                                branchno = "888";
                            }
                        }
                        else
                        {
                            // Every other product, MobileClientTest included, sends the whole
                            // client ID as the tenant code and the configured BranchNo as the
                            // branch.
                            txbranchno = tenantcode;
                            branchno = MobileCofingContext.Current.BranchNo;
                        }


                        string url = managerNetDishCategoryMenusApiUrl.TrimEnd('/') + "/api/ServerInfo/GetBaseCategoryMenuSettingDataForPad?tenantcode=" + txbranchno + "&branchno=" + branchno;
                        ClientLogger.Info(string.Format("获取菜品板式---请求地址:{0}", url));
                        string json = APIUtil.GetRequest(url);
                        List<PadDishMenuTemplate> templates = null;
                        if (!string.IsNullOrEmpty(json))
                        {
                            ClientLogger.Info("EditPadDishPageInfo return:" + json);
                            // result is replaced by the server's own reply, so State and Msg come
                            // from the template server unless the page slice below overwrites Data
                            // and Code.
                            result = Newtonsoft.Json.JsonConvert.DeserializeObject<APIResult>(json);
                            if (result.Data != null)
                            {
                                var data = Newtonsoft.Json.JsonConvert.SerializeObject(result.Data);
                                templates = Newtonsoft.Json.JsonConvert.DeserializeObject<List<PadDishMenuTemplate>>(data);
                            }

                        }
                        // If there is no reply, no Data or an empty list, a single template of
                        // MenuType "1" is used, so the page build still runs and every
                        // sub-category falls back to single-dish pages.
                        if (templates == null || templates.Count <= 0)
                        {
                            templates = new List<PadDishMenuTemplate>();
                            templates.Add(new PadDishMenuTemplate { MenuType = "1" });
                        }


                        if (templates != null && templates.Count > 0)
                        {
                            //菜品模板页数据集合
                            List<MenuPageModel> menus = new List<MenuPageModel>();
                            // Uses the same category split and ID/TypeNo spec merge as the dish
                            // case of DownloadData, applied here to every dish page collected
                            // above.
                            var bigDishes = dataList.Where(p => p.category == "1");
                            var smallDishes = dataList.Where(p => p.category == "0");
                            var mealDishes = dataList.Where(p => string.IsNullOrWhiteSpace(p.category));
                            var cuoliDishInfo = new List<PageDishModel>();
                            foreach (var dishItem in mealDishes)
                            {
                                //全拼转小写
                                if (!string.IsNullOrWhiteSpace(dishItem.piny))
                                {
                                    dishItem.piny = dishItem.piny.ToLower();
                                }
                                else
                                {
                                    dishItem.piny = "";
                                }
                                if (string.IsNullOrWhiteSpace(dishItem.Code))
                                {
                                    dishItem.Code = dishItem.ID;
                                }
                                //step 01 组合菜品
                                var matchDish = cuoliDishInfo.FirstOrDefault(d => d.ID == dishItem.ID && d.TypeNo == dishItem.TypeNo);
                                if (matchDish == null)
                                {
                                    //一、菜品
                                    cuoliDishInfo.Add(dishItem);
                                    //二、菜品内容
                                    //新增菜品时，才会给菜品的规格赋值
                                    //除了有作法的菜，其它菜同一种类的多规格是5接口的下载数据及后台网站平台组合起来的，在这里重新组装一下
                                    if (!string.IsNullOrWhiteSpace(dishItem.DishSpec))
                                    {
                                        var dishSpecItem = new SpecModel();
                                        dishSpecItem.Name = dishItem.DishSpec;
                                        dishSpecItem.Price = dishItem.Price;
                                        dishSpecItem.SaleOut = dishItem.SaleOut;
                                        dishSpecItem.WarnCount = dishItem.WarnCount;
                                        dishSpecItem.DiscountInfo = dishItem.DiscountInfo;
                                        dishSpecItem.Promotions = dishItem.Promotions;
                                        dishSpecItem.bind_table_typenos = dishItem.bind_table_typenos;
                                        if (dishItem.Spec == null)
                                        {
                                            dishItem.Spec = new List<SpecModel>();
                                        }
                                        dishItem.Spec.Add(dishSpecItem);
                                    }

                                }
                                //存在菜品时，添加菜品的规格
                                else
                                {
                                    if (!string.IsNullOrWhiteSpace(dishItem.DishSpec))
                                    {
                                        var dishSpecItem = new SpecModel();
                                        dishSpecItem.Name = dishItem.DishSpec;
                                        dishSpecItem.Price = dishItem.Price;
                                        dishSpecItem.OldPrice = dishItem.OldPrice;
                                        dishSpecItem.SaleOut = dishItem.SaleOut;
                                        dishSpecItem.DiscountInfo = dishItem.DiscountInfo;
                                        dishSpecItem.Promotions = dishItem.Promotions;
                                        dishSpecItem.bind_table_typenos = dishItem.bind_table_typenos;
                                        if (matchDish.Spec == null)
                                        {
                                            matchDish.Spec = new List<SpecModel>();
                                        }
                                        matchDish.Spec.Add(dishSpecItem);
                                    }

                                }
                            }
                            // Pages are built along a three-level chain: each category "1" row,
                            // then each category "0" row whose seriesno equals that row's ID, then
                            // the merged dishes whose TypeNo equals that child's ID. A dish whose
                            // TypeNo matches none of these children gets no page at all.
                            foreach (var bigItem in bigDishes)
                            {
                                var childrenDishesLv1 = smallDishes.Where(t => t.seriesno == bigItem.ID);
                                if (childrenDishesLv1 != null && childrenDishesLv1.Count() > 0)
                                {
                                    foreach (var smallItem in childrenDishesLv1)
                                    {
                                        // The template is chosen by the sub-category's own ID
                                        // first, then by its parent ID (seriesno), and if neither
                                        // matches, the single-dish layout "1" is used.
                                        var template = templates.FirstOrDefault(m => m.DishCategoryId == smallItem.ID);
                                        if (template == null)
                                        {
                                            template = templates.FirstOrDefault(m => m.DishCategoryId == smallItem.seriesno);
                                            if (template == null)
                                            {
                                                //默认使用单页显示全部菜品
                                                template = new PadDishMenuTemplate { MenuType = "1" };
                                            }
                                        }
                                        var childrenDishesLv2 = cuoliDishInfo.Where(d => d.TypeNo == smallItem.ID);
                                        if (childrenDishesLv2 != null && childrenDishesLv2.Count() > 0)
                                        {
                                            // CalcMenuPages returns null on empty input or on an
                                            // exception, hence the null check before the pages are
                                            // added.
                                            var menus2 = CalcMenuPages(template, childrenDishesLv2.ToList());
                                            if (menus2 != null && menus2.Count > 0)
                                            {
                                                menus.AddRange(menus2);
                                            }
                                        }
                                    }
                                }
                            }

                            //产生页码，并真正将数据赋值到全局缓存列表中
                            if (menus != null && menus.Count > 0)
                            {
                                // Pages are numbered 1, 2, 3 and so on in the order they were
                                // built, and the whole cache is replaced before the first slice is
                                // read from it.
                                var pageNumber = 1;
                                foreach (var pageItem in menus)
                                {
                                    pageItem.PageNumber = pageNumber;
                                    pageNumber++;
                                }
                                GlobalSettings.PadOrderDishPages = menus;
                                result.Data = DownLoadOrderDishPages(param, out code);
                                result.Code = code;
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        // A failure while fetching templates or building pages is only logged. The
                        // caller still gets whatever result held at that point, for example the
                        // server's reply or the initial State true with null Data.
                        ClientLogger.Info("GetBaseCategoryMenuSettingDataForPad error", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while collecting the dishes is reported to the caller as State false,
                // with the exception message as Msg.
                result.State = false;
                result.Msg = ex.Message;
            }

            return result;

        }

        /// <summary>
        /// Splits one sub-category's dishes into pages whose size depends on the template's
        /// MenuType. Every page copies the series and type fields from the first dish, which
        /// assumes that the caller passes dishes of a single TypeNo. It returns null for a null
        /// template, an empty list or an exception.
        /// </summary>
        private List<MenuPageModel> CalcMenuPages(PadDishMenuTemplate templateModel, List<PageDishModel> dishList)
        {
            try
            {
                if (templateModel != null && dishList != null && dishList.Count > 0)
                {
                    List<MenuPageModel> models = new List<MenuPageModel>();
                    var dishSeriesNo = dishList[0].seriesno;
                    var dishSeriesName = dishList[0].seriesname;
                    var dishTypeNo = dishList[0].TypeNo;
                    var dishTypeName = dishList[0].Type;
                    var dishTotal = dishList.Count;
                    int pageDishCount = 1;
                    //菜品模板id、每页将对应存在的菜品份数
                    //"1":// "单页大图(1份)"                                
                    //"2":// "3份菜品(三份相同菜品)"                            
                    //"3":// "3份菜品(一份大图+两份并列菜品)"                    
                    //"4":// "3份菜品(一份大图+两份叠加菜品)"                    
                    //"5":// "2份菜品(两份相同菜品)"                            
                    //"6":// "4份菜品(四份相同菜品)"                            
                    //"7":// "6份菜品(六份相同菜品)"                            
                    //"8":// "9份菜品(九份相同菜品)"                            
                    //"9":// "12份菜品(12份相同菜品)"
                    //"10"://单页大图(全尺寸 1份) 用于缩略图未设置时使用  
                    //"11"://单页大图(1份) 用于缩略图未设置时使用  
                    //"12"://3份菜品(一份大图+两份并列)                      
                    switch (templateModel.MenuType)
                    {
                        case "1":
                            pageDishCount = 1;
                            break;
                        case "2":
                            pageDishCount = 3;
                            break;
                        case "3":
                            pageDishCount = 3;
                            break;
                        case "4":
                            pageDishCount = 3;
                            break;
                        case "5":
                            pageDishCount = 2;
                            break;
                        case "6":
                            pageDishCount = 4;
                            break;
                        case "7":
                            pageDishCount = 6;
                            break;
                        case "8":
                            pageDishCount = 9;
                            break;
                        case "9":
                            pageDishCount = 12;
                            break;
                        case "10":
                            pageDishCount = 1;
                            break;
                        case "11":
                            pageDishCount = 1;
                            break;
                        case "12":
                            pageDishCount = 3;
                            break;
                        // Any unrecognised MenuType is treated as one dish per page.
                        default:
                            pageDishCount = 1;
                            break;
                    }
                    //count为预估页数
                    int count = dishTotal % pageDishCount == 0 ? dishTotal / pageDishCount : dishTotal / (pageDishCount) + 1;

                    for (int i = 0; i < count; i++)
                    {
                        //截取对应小类下，每页应当存在的菜品集合
                        var pageDishs = dishList.Skip(i * pageDishCount).Take(pageDishCount);

                        if (pageDishs != null && pageDishs.Count() > 0)
                        {
                            //当前页实际包含的菜品份数
                            var actualDishesCount = pageDishs.Count();
                            //企业自定义板式菜品份数判断，不足时用土默认的单页大图或者 双页合并代替提高用户体验
                            if (pageDishCount <= 4 && actualDishesCount < pageDishCount)
                            {
                                string overrideMenuType = "1";
                                if (actualDishesCount == 3)
                                {
                                    overrideMenuType = "2";
                                }
                                else if (actualDishesCount == 2)
                                {

                                    overrideMenuType = "5";
                                }

                                MenuPageModel menu = new MenuPageModel
                                {
                                    MenuType = overrideMenuType,
                                    DishSeriesNo = dishSeriesNo,
                                    DishSeriesName = dishSeriesName,
                                    DishTypeNo = dishTypeNo,
                                    DishTypeName = dishTypeName,
                                    Items = pageDishs.ToList()
                                };
                                models.Add(menu);
                            }
                            else
                            {
                                MenuPageModel menu = new MenuPageModel
                                {
                                    MenuType = templateModel.MenuType,
                                    DishSeriesNo = dishSeriesNo,
                                    DishSeriesName = dishSeriesName,
                                    DishTypeNo = dishTypeNo,
                                    DishTypeName = dishTypeName,
                                    Items = pageDishs.ToList()
                                };
                                models.Add(menu);

                            }
                        }

                    }
                    return models;

                }

                return null;
            }
            catch (Exception ex)
            {
                // The exception is logged, and the null return leaves this sub-category without
                // pages.
                ClientLogger.Info(ex.Message);

                return null;
            }
        }
        /// <summary>
        /// Returns page PageIndex of the cached tablet pages, using the locally configured page
        /// size, and sets code to "notend" while more pages remain. For example, with 25 pages at a
        /// size of 10, PageIndex 2 returns items 10 to 19 and "notend" because 20 &lt; 25, while
        /// PageIndex 3 returns items 20 to 24 and "PadPages".
        /// </summary>
        private List<MenuPageModel> DownLoadOrderDishPages(Request<DefaultRequest> param, out string code)
        {
            // code is set before the try block, so an empty cache or an exception still reports
            // "PadPages", which callers read as the end of the data.
            code = "PadPages";
            try
            {
                if (GlobalSettings.PadOrderDishPages != null && GlobalSettings.PadOrderDishPages.Count > 0)
                {
                    var pageSize = LocalDataUtil.GetDownLoadPageSizeSetting();
                    var dishPages = GlobalSettings.PadOrderDishPages.Skip((param.PageIndex - 1) * pageSize).Take(pageSize).ToList();
                    if ((param.PageIndex * pageSize) < GlobalSettings.PadOrderDishPages.Count)
                    {
                        code = "notend";
                    }
                    return dishPages;
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 通知门店执行基础数据上传操作，由门店读取需上传的数据，再走上传接口
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="deviceType"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult NotifyShopUploadData(string uuid, string deviceType, string requestMode)
        {
            // While an upload is already running, the call returns State false with the live
            // progress text, or a "please wait" message if there is none yet, and starts nothing.
            APIResult result = new APIResult { State = true, Msg = "已通知门店上传数据" };
            //多次请求时，只需执行一次
            if (GlobalSettings.IsUploadingDataFromShop)
            {
                result.State = false;
                if (!string.IsNullOrWhiteSpace(GlobalSettings.UploadingDataProcess))
                {
                    result.Msg = GlobalSettings.UploadingDataProcess;
                }
                else
                {
                    result.Msg = "基础数据上传中，请稍后...";
                }
                return result;
            }
            try
            {
                // The flag is set inside the try block so that the finally block clears it on
                // every exit, including the early returns from failed pages.
                GlobalSettings.IsUploadingDataFromShop = true;

                var paras = new Request<DefaultRequest>();
                // An empty request asks the service which data types exist. Its Data is read as a
                // List<string> of type keys, and anything else leaves the upload with nothing to
                // loop over.
                var checkRes = _systemOperServices.CheckDownloadList(paras);
                if (checkRes != null && checkRes.Data != null)
                {
                    // All SaveData posts of this run and the final result mark carry the same
                    // DateTimeTxt and LockNo.
                    var DateTimeTxt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    var LockNo = GlobalSettings.GetClientID();

                    // Keeps a running row total per data type, which is sent with the final result
                    // mark.
                    List<BaseDataUploadCountModel> dataTypeCntListInfo = new List<BaseDataUploadCountModel>();
                    //上传基础数据到平台
                    string cloudServerAddress = "";
                    if (ClientContext.IsTest)
                    {
                        cloudServerAddress = ClientContext.Config.TestServer.WWW;
                    }
                    else
                    {
                        cloudServerAddress = ClientContext.Config.PublishServer.WWW;
                    }
                    string url = cloudServerAddress.TrimEnd('/') + "/api/UploadBaseData/SaveData";
                    ClientLogger.Info(string.Format("基础数据上传---请求地址:{0}", url));
                    var list = checkRes.Data as List<string>;
                    var total = list.Count;
                    var counter = 0;
                    var uploadingDataProcess = "";
                    foreach (string dataType in list)
                    {
                        counter++;
                        // The progress text has the form "n/total label", where the label comes
                        // from getdownloadinginfo. It is published to GlobalSettings so that
                        // concurrent callers can show it.
                        uploadingDataProcess = string.Format("数据上传：{0}/{1} {2}", counter, total, getdownloadinginfo(dataType));
                        ClientLogger.Info("【Upload】" + uploadingDataProcess);
                        GlobalSettings.UploadingDataProcess = uploadingDataProcess;
                        APIResult tempResult = null;
                        //改为分页下载该基本数据并上传（目前最大页是150）
                        var pageIndex = 1;
                        while (true)
                        {
                            ClientLogger.Info($"【Upload】 {uploadingDataProcess} 第{pageIndex}页");
                            var para = new BaseDataParamModel();
                            para.Code = dataType;
                            para.LockNo = LockNo;
                            para.DateTimeTxt = DateTimeTxt;
                            // While the last data type is being sent, every one of its pages
                            // carries the completion marker as its progress text instead of the
                            // count.
                            if (counter == total)
                            {
                                uploadingDataProcess = $"##上传完成##";
                            }
                            para.UploadingDataProcess = uploadingDataProcess;
                            string mark = dataType + "|" + pageIndex;
                            // Goes through DownloadData itself with a "type|page" token and a page
                            // size of 150, so the same dispatch and dish merging apply to what is
                            // uploaded. A failed download ends the whole upload at once and
                            // returns the download's result, and no result mark is posted.
                            tempResult = DownloadData(uuid, mark, 150);
                            if (!tempResult.State)
                            {
                                return tempResult;
                            }
                            // A page with no rows ends the current type, even before the post
                            // step.
                            if (tempResult.DataCount <= 0)
                            {
                                break;
                            }
                            // Adds each page's rows to the total for its type. For example, dish
                            // pages of 150, 150 and 40 rows leave Dishinfos at 340.
                            var historyItem = dataTypeCntListInfo.FirstOrDefault(d => d.DataType == dataType);
                            if (historyItem != null)
                            {
                                historyItem.DataCount += tempResult.DataCount;
                            }
                            else
                            {
                                dataTypeCntListInfo.Add(new BaseDataUploadCountModel { DataType = dataType, DataCount = tempResult.DataCount });
                            }

                            para.Data = tempResult.Data;
                            ClientLogger.Info($"【Upload】执行上传接口---请求地址:{url}, 数据类型：{dataType}, 数量：{tempResult.DataCount} ");
                            // An empty reply is treated as a connection failure. A reply with
                            // State false names the data type that failed. Either case stops the
                            // upload.
                            string re = APIUtil.PostRequest(url, Newtonsoft.Json.JsonConvert.SerializeObject(para));
                            if (string.IsNullOrWhiteSpace(re))
                            {
                                result.State = false;
                                result.Msg = "连接服务器失败，请退出后重试！";
                                return result;
                            }
                            var apiRe = Newtonsoft.Json.JsonConvert.DeserializeObject<APIResult>(re);
                            if (!apiRe.State)
                            {
                                result.State = false;
                                result.Msg = $"【{dataType}】上传失败！";
                                return result;
                            }
                            //如果是notend行，为true把下标加1，继续执行
                            if (tempResult != null && tempResult.Code == "notend")
                            {
                                pageIndex++;
                                continue;
                            }
                            break;
                        }
                    }

                    //标识上传结果
                    url = cloudServerAddress.TrimEnd('/') + "/api/UploadBaseData/SaveUploadResultMark";
                    ClientLogger.Info(string.Format("基础数据结果上传---请求地址:{0}", url));
                    var param = new BaseDataUploadResultModel();
                    param.DateTimeTxt = DateTimeTxt;
                    param.LockNo = LockNo;
                    // The result mark is posted with ResultFlag "1" once every type has been sent.
                    // The reply to this post is not examined, and the payload itself is returned
                    // to the caller as Data.
                    param.ResultFlag = "1";
                    param.DataTypeCntInfo = dataTypeCntListInfo;
                    param.BranchNo = MobileCofingContext.Current.BranchNo;
                    param.DeviceType = deviceType;

                    APIUtil.PostRequest(url, Newtonsoft.Json.JsonConvert.SerializeObject(param));
                    result.Data = param;


                }


            }
            catch (Exception ex)
            {
                // An exception is logged and returned as State false; the finally block still
                // resets the flag and the progress text.
                ClientLogger.Info("NotifyShopUploadData error:" + ex.Message);
                result.State = false;
                result.Msg = ex.Message;
            }
            finally
            {
                GlobalSettings.IsUploadingDataFromShop = false;
                GlobalSettings.UploadingDataProcess = "";
            }
            return result;

        }
        /// <summary>
        /// Maps a data-type key to the display label shown in the upload progress text. Keys not
        /// listed, such as "PadPages", are shown unchanged.
        /// </summary>
        private string getdownloadinginfo(string datatype)
        {
            string res = "";
            switch (datatype)
            {
                case "Tables":
                    res = "桌台";
                    break;
                case "TableWay":
                    res = "桌台方位";
                    break;
                case "Dishinfos":
                    res = "菜品";
                    break;
                case "Suits":
                    res = "套餐";
                    break;
                case "PayConfig":
                    res = "配置";
                    break;
                case "TeaFee":
                    res = "餐位费";
                    break;
                case "publicBehaviors":
                    res = "公共做法";
                    break;
                case "TableArea":
                    res = "桌台区域";
                    break;
                case "TableType":
                    res = "桌台类型";
                    break;
                case "ShiBie":
                    res = "市别";
                    break;
                case "MaterialSeries":
                    res = "物料";
                    break;
                case "PaihaoTypes":
                    res = "排号类型";
                    break;
                case "Permission":
                    res = "权限";
                    break;
                case "WarehouseInfo":
                    res = "仓库";
                    break;
                case "PrintProject":
                    res = "打印方案";
                    break;
                case "Marketers":
                    res = "营销员";
                    break;
                case "DishTypes":
                    res = "菜品类别";
                    break;
                case "EatWays":
                    res = "一品多吃";
                    break;

                default:
                    res = datatype;
                    break;
            }
            return res;
        }

        public APIResult GetAnnouncementInfoByCondition(string deviceType, string productId, string productVersion)
        {
            APIResult apiResult = new APIResult { State = true };
            try
            {
                // The announcement query goes to the same test or publish WWW address that
                // EditPadDishPageInfo uses for templates.
                string managerNetDishCategoryMenusApiUrl = "";
                if (ClientContext.IsTest)
                {
                    managerNetDishCategoryMenusApiUrl = ClientContext.Config.TestServer.WWW;
                }
                else
                {
                    managerNetDishCategoryMenusApiUrl = ClientContext.Config.PublishServer.WWW;
                }
                string url = managerNetDishCategoryMenusApiUrl.TrimEnd('/') + "/api/ServerInfo/GetAnnouncementInfoByCondition?deviceType=" + deviceType +
                    "&productId=" + productId + "&productVersion=" + productVersion + "";
                ClientLogger.Info(string.Format("获取菜品板式---请求地址:{0}", url));
                string json = APIUtil.GetRequest(url);
                List<AnnouncementInfoModel> list = null;
                // Data stays null when the reply is empty, reports State false or has no Data. In
                // those cases the endpoint still answers State true.
                if (!string.IsNullOrEmpty(json))
                {
                    ClientLogger.Info("GetAnnouncementInfoByCondition return:" + json);
                    APIResult result = Newtonsoft.Json.JsonConvert.DeserializeObject<APIResult>(json);
                    if (result.State && result.Data != null)
                    {
                        var data = Newtonsoft.Json.JsonConvert.SerializeObject(result.Data);
                        list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<AnnouncementInfoModel>>(data);
                    }
                }
                apiResult.Data = list;
            }
            catch (Exception ex)
            {
                // Only a thrown exception, for example while parsing the reply, turns the answer
                // into State false with the exception message.
                ClientLogger.Info("GetAnnouncementInfoByCondition", ex);
                apiResult.State = false;
                apiResult.Msg = ex.Message;
            }
            return apiResult;
        }
        /// <summary>
        /// 增量查询基础数据
        /// dataType支持格式：1、直接传"PrintProject"、"TableArea"等，代表服务器端解析，直接返回第一页数据
        ///                    2、传"PrintProject|1"、"TableArea|1"等，代表服务端解析，返回"|"前的数据，对应页码见"|"右边
        ///time_stamp 时间戳：
        ///传递的value默认值为"0"，如果以前已经执行过该接口，则需要把上一次返回的Data/DBVersion传过来
        ///注：手机端需要用一个字段保存上一次接口返回的数据。
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="dataType"></param>
        /// <param name="time_stamp"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult IncrementDownloadData(string uuid, string dataType, string time_stamp)
        {
            // Uses the same "type|page" parsing as DownloadData, but sends time_stamp as
            // Request.TimeStamp and sets no page size, and it handles only TableType, Tables,
            // DishTypes and Dishinfos.
            ClientLogger.Info($"IncrementDownloadData #01 [uuid:{uuid}]  [dataType:{dataType}]  [time_stamp:{time_stamp}]");

            APIResult result = new APIResult();
            result.State = true;
            try
            {
                int pageIndex = 1;
                if (dataType.IndexOf("|") >= 0)
                {
                    var arr = dataType.Split('|');
                    if (arr.Length > 1)
                    {
                        dataType = arr[0];
                        if (int.TryParse(arr[1], out pageIndex))
                        {

                        }
                        else
                        {
                            pageIndex = 1;
                        }
                    }
                }
                var param = new Request<DefaultRequest>
                {
                    DeviceId = uuid,
                };
                param.PageIndex = pageIndex;
                param.TimeStamp = time_stamp;

                ClientLogger.Info($"IncrementDownloadData #02 dataType:{dataType}");

                string interfaceErrorInfo = "";
                switch (dataType)
                {
                    //桌台类型
                    case "TableType":
                        interfaceErrorInfo = "GetTableTypeIncrement";
                        result = _downloadService.GetTableTypeIncrement(param);
                        break;
                    //桌台
                    case "Tables":
                        interfaceErrorInfo = "GetTablesIncrement";
                        result = _downloadService.GetTablesIncrement(param);
                        break;
                    //菜品类型
                    case "DishTypes":
                        interfaceErrorInfo = "GetDishTypeIncrement";
                        result = _downloadService.GetDishTypeIncrement(param);
                        break;
                    //菜品
                    case "Dishinfos":

                        ClientLogger.Info($"IncrementDownloadData #03 param:{Newtonsoft.Json.JsonConvert.SerializeObject(param)}");

                        interfaceErrorInfo = "GetDishesIncrement";
                        // Dish rows are merged by ID and TypeNo in the same way as in
                        // DownloadData. Here the spec entries do not copy bind_table_typenos.
                        result = _downloadService.GetDishesIncrement(param);
                        //step 04 分类处理
                        if (result != null && result.Data != null)
                        {
                            var json = Newtonsoft.Json.JsonConvert.SerializeObject(result.Data);
                            var list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<PageDishModel>>(json);
                            var bigList = list.Where(p => p.category == "1");
                            var smallList = list.Where(p => p.category == "0");
                            var allList = list.Where(p => string.IsNullOrWhiteSpace(p.category));

                            var cuoliDishInfo = new List<PageDishModel>();
                            foreach (var dishItem in allList)
                            {
                                //全拼转小写
                                if (!string.IsNullOrWhiteSpace(dishItem.piny))
                                {
                                    dishItem.piny = dishItem.piny.ToLower();
                                }
                                else
                                {
                                    dishItem.piny = "";
                                }
                                if (string.IsNullOrWhiteSpace(dishItem.Code))
                                {
                                    dishItem.Code = dishItem.ID;
                                }
                                //step 01 组合菜品
                                var matchDish = cuoliDishInfo.FirstOrDefault(d => d.ID == dishItem.ID && d.TypeNo == dishItem.TypeNo);
                                if (matchDish == null)
                                {
                                    //一、菜品
                                    cuoliDishInfo.Add(dishItem);
                                    //二、菜品内容
                                    //新增菜品时，才会给菜品的规格赋值
                                    //除了有作法的菜，其它菜同一种类的多规格是5接口的下载数据及后台网站平台组合起来的，在这里重新组装一下
                                    if (!string.IsNullOrWhiteSpace(dishItem.DishSpec))
                                    {
                                        var dishSpecItem = new SpecModel();
                                        dishSpecItem.Name = dishItem.DishSpec;
                                        dishSpecItem.Price = dishItem.Price;
                                        dishSpecItem.SaleOut = dishItem.SaleOut;
                                        dishSpecItem.WarnCount = dishItem.WarnCount;
                                        dishSpecItem.DiscountInfo = dishItem.DiscountInfo;
                                        dishSpecItem.Promotions = dishItem.Promotions;
                                        if (dishItem.Spec == null)
                                        {
                                            dishItem.Spec = new List<SpecModel>();
                                        }
                                        dishItem.Spec.Add(dishSpecItem);
                                    }

                                }
                                //存在菜品时，添加菜品的规格
                                else
                                {
                                    if (!string.IsNullOrWhiteSpace(dishItem.DishSpec))
                                    {
                                        var dishSpecItem = new SpecModel();
                                        dishSpecItem.Name = dishItem.DishSpec;
                                        dishSpecItem.Price = dishItem.Price;
                                        dishSpecItem.OldPrice = dishItem.OldPrice;
                                        dishSpecItem.SaleOut = dishItem.SaleOut;
                                        dishSpecItem.DiscountInfo = dishItem.DiscountInfo;
                                        dishSpecItem.Promotions = dishItem.Promotions;
                                        if (matchDish.Spec == null)
                                        {
                                            matchDish.Spec = new List<SpecModel>();
                                        }
                                        matchDish.Spec.Add(dishSpecItem);
                                    }

                                }
                            }
                            if (bigList != null && bigList.Count() > 0)
                            {
                                cuoliDishInfo.AddRange(bigList);
                            }

                            if (smallList != null && smallList.Count() > 0)
                            {
                                cuoliDishInfo.AddRange(smallList);
                            }
                            result.Data = cuoliDishInfo;
                            result.DataCount = cuoliDishInfo.Count;
                        }
                        break;

                    // Any other type key gets the same "no download interface" message that
                    // DownloadData gives.
                    default:
                        result.State = false;
                        result.Msg = $"门店未对接【{dataType}】下载接口！\r\n建议：重启【门店/APP】尝试升级或联系售后处理！";
                        break;
                }
                // A service failure with no message gets a text naming the increment method and
                // suggesting a manual download.
                if (!result.State && string.IsNullOrWhiteSpace(result.Msg))
                {
                    result.Msg = $"[IDownloadBaseData：{interfaceErrorInfo}]接口报错，可尝试手动下载数据！";
                }
            }
            catch (Exception ex)
            {
                // Unlike DownloadData, this endpoint catches any exception and turns it into State
                // false, with a message that includes the exception text.
                result.State = false;
                result.Msg = $"数据增量下载失败！原因：{ex.Message} \r\n可尝试手动下载数据！";
            }
            return result;
        }

        /// <summary>
        /// 通知中心查询 手机通知服务订阅地址
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="operId"></param>
        [HttpGet]
        public APIResult QueryOrderNoticeServerAddress(string uuid, string operId)
        {
            // Passes the device and operator ids straight to the service and returns its result
            // unchanged.
            return _systemOperServices.QueryOrderNoticeServerAddress(uuid, operId);
        }
    }
}
