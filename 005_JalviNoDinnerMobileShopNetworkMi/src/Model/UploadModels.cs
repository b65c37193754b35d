using System.Collections.Generic;

namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.Model
{
    /// <summary>One page of one base-data type uploaded to the cloud (api/UploadBaseData/SaveData).</summary>
    public class BaseDataParamModel
    {
        public string Code { get; set; }
        public string LockNo { get; set; }
        public string DateTimeTxt { get; set; }
        public string UploadingDataProcess { get; set; }
        public object Data { get; set; }
    }

    /// <summary>How many rows of one data type were uploaded.</summary>
    public class BaseDataUploadCountModel
    {
        public string DataType { get; set; }
        public int DataCount { get; set; }
    }

    /// <summary>The mark that ends an upload batch (api/UploadBaseData/SaveUploadResultMark).</summary>
    public class BaseDataUploadResultModel
    {
        public string DateTimeTxt { get; set; }
        public string LockNo { get; set; }
        public string ResultFlag { get; set; }
        public string BranchNo { get; set; }
        public string DeviceType { get; set; }
        public List<BaseDataUploadCountModel> DataTypeCntInfo { get; set; }
    }

    /// <summary>An announcement the cloud publishes to the devices.</summary>
    public class AnnouncementInfoModel
    {
        public string Title { get; set; }
        public string Content { get; set; }
    }
}
