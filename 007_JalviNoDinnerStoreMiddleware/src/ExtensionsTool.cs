/*
 * Extension helpers for the middleware. GetEnumDescription reads a DescriptionAttribute off an
 * enum member by reflection and falls back to the member name. ToJson and ToObject wrap
 * Newtonsoft.Json serialization in both directions. GetError turns a printer platform error code
 * string into a Chinese message.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;

namespace JalviNo.Dinner.Store.Middleware
{
    /// <summary>
    /// 自定义扩展工具
    /// </summary>
    public static class ExtensionsTool
    {
        /// <summary>
        /// 获取枚举描述名称 引用命名空间 System.ComponentModel
        /// </summary>
        /// <param name="enumValue"></param>
        /// <returns></returns>
        public static string GetEnumDescription(this Enum enumValue)
        {
            // ToString yields the member name, and GetField uses it to find the public static
            // field that carries the attributes; a member named Paid is looked up as field "Paid".
            string str = enumValue.ToString();
            FieldInfo filed = enumValue.GetType().GetField(str);
            // inherit is false, and only the first DescriptionAttribute found is read below.
            object[] objs = filed.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);

            if (objs.Length == 0) //如果当前枚举项没有描述，直接返回枚举值名称
                return str;

            System.ComponentModel.DescriptionAttribute desc = (System.ComponentModel.DescriptionAttribute)objs[0];
            return desc.Description;
        }

        /// <summary>
        /// 转化为json格式
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ToJson(this object obj)
        {
            // Uses Newtonsoft's default settings, so output names follow member names or their
            // JsonProperty attributes, as on PrintRequest.
            return JsonConvert.SerializeObject(obj);
        }
        /// <summary>
        /// json格式字符串转换对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="str"></param>
        /// <returns></returns>
        public static T ToObject<T>(this string str)
        {
            // Also uses default settings; malformed input throws a JsonException.
            return JsonConvert.DeserializeObject<T>(str);
        }

        /// <summary>
        /// 获取错误描述
        /// </summary>
        /// <param name="errorcode"></param>
        /// <returns></returns>
        public static string GetError(this string errorcode)
        {
            // An unmatched code skips every case, so the method returns this empty string, never
            // null.
            var msg = "";
            // Codes are compared as exact strings from "1001" to "1012"; several messages keep a
            // trailing tab character in the returned text.
            switch (errorcode)
            {
                case "1001":
                    msg = "打印机编号和用户不匹配";
                    break;
                case "1002":
                    msg = "打印机未注册\t";
                    break;
                case "1003":
                    msg = "打印机不在线\t";
                    break;
                case "1004":
                    msg = "添加订单失败\t";
                    break;
                case "1005":
                    msg = "未找到订单信息";
                    break;
                case "1006":
                    msg = "订单日期格式或大小不正确\t";
                    break;
                case "1007":
                    msg = "打印内容不能超过12K\t";
                    break;
                case "1008":
                    msg = "用户修改打印机记录失败\t";
                    break;
                case "1009":
                    msg = "用户添加打印机时，打印机编号或名称不能为空\t";
                    break;
                case "1010":
                    msg = "打印机设备编号无效\t";
                    break;
                case "1011":
                    msg = "打印机已存在，若当前开放平台无法查询到打印机信息，请联系售后技术支持人员核实\t";
                    break;
                case "1012":
                    msg = "添加打印设备失败，请稍后再试或联系售后技术支持人员\t";
                    break;
            }
            return msg;
        }
    }
}
