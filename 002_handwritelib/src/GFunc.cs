/*
 * Converts between flat JSON text and simple objects for the handwriting library, and defines the
 * parameter and result shapes passed across it. JsonToObject finds each public property's key in
 * the raw string by text search and assigns a converted value, choosing the conversion by the
 * property type's name. GResultToJson walks the properties of T the same way to emit an envelope
 * with MsgCode, Message and a Data array. Both need T to have a public parameterless constructor,
 * because each creates an instance first. GResultToJson logs failures through LogWriter and
 * returns a fixed error envelope instead of throwing.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Reflection;
using System.Windows.Forms;
using EVMETOR;
using Newtonsoft.Json;


namespace handwritelib
{
    public static class GFunc
    {
        /// <summary>
        /// json字符串转换为对象
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="json">json字符串</param>
        public static T JsonToObject<T>(string json)
        {
            // The new instance supplies the property list and receives the parsed values.
            // Properties whose keys are absent keep the values set by T's constructor.
            T t = Activator.CreateInstance<T>();
            PropertyInfo[] p = t.GetType().GetProperties();
            foreach (var item in p)
            {
                string name = item.Name.Trim();
                // Unwraps Nullable<T> so that a decimal? property is classified by the name
                // Decimal rather than Nullable`1.
                Type t1 = Nullable.GetUnderlyingType(item.PropertyType) ?? item.PropertyType;

                // The key must appear exactly as "Name": with no space before the colon. The first
                // such occurrence anywhere in the text is used, whatever object it sits in.
                if (json.IndexOf("\"" + name + "\":") >= 0)
                {
                    // This is everything after the colon, trimmed. For {"MaxLength": 12,"X":"a"}
                    // and the property MaxLength, it is 12,"X":"a"}.
                    string tstr = json.Substring(json.IndexOf("\"" + name + "\":") + ("\"" + name + "\":").Length).Trim();
                    string tval = null;
                    // A quoted value runs to the next double quote, so "abc" gives abc.
                    if (tstr.Substring(0, 1) == "\"")
                    {
                        tstr = tstr.Substring(1);
                        tval = tstr.Substring(0, tstr.IndexOf("\""));
                    }
                    else if (tstr.IndexOf(",") > 0)
                    {
                        tval = tstr.Substring(0, tstr.IndexOf(","));
                    }
                    else if (tstr.IndexOf("}") > 0)
                    {
                        tval = tstr.Substring(0, tstr.IndexOf("}"));
                    }
                    // An empty value, or the literal null in any letter case, leaves the property
                    // unchanged.
                    if (!string.IsNullOrEmpty(tval) && tval.ToLower() != "null")
                    {
                        // The conversion is chosen by a substring of the lowercased type name,
                        // checked in this order: Decimal matches dec, Int32 matches int, and
                        // DateTime matches datetime. Every other type takes the raw string.
                        if (t1.Name.ToLower().IndexOf("dec") >= 0)
                        {
                            // The conversion is delegated to SISString.TryDec. The result is boxed
                            // as decimal, which also fits a decimal? property.
                            decimal a1 = SISString.TryDec(tval);
                            item.SetValue(t, a1, null);
                        }
                        else if (t1.Name.ToLower().IndexOf("int") >= 0)
                        {
                            // The result is boxed as int, so it can be assigned only to a property
                            // that accepts an int.
                            int a1 = SISString.TryInt(tval);
                            item.SetValue(t, a1, null);
                        }
                        else if (t1.Name.ToLower().IndexOf("datetime") >= 0)
                        {
                            // If TryParse fails, the property keeps its prior value. The
                            // DateTime.Now initializer is overwritten by the out parameter either
                            // way.
                            DateTime ddt = DateTime.Now;
                            if (DateTime.TryParse(tval, out ddt))
                            {
                                item.SetValue(t, ddt, null);
                            }
                        }
                        else
                        {
                            // The property must accept a string, because PropertyInfo.SetValue
                            // throws ArgumentException for an incompatible type.
                            item.SetValue(t, tval, null);
                        }
                    }
                }
            }

            return t;
        }




        /// <summary>
        /// 将执行操作返回结果对象，生成json字符串
        /// </summary>
        /// <param name="obj">结果对象</param>
        /// <returns>obj对应的json,如果出现异常则返回固定字符格式</returns>
        public static string GResultToJson<T>(GResult<T> obj)
        {
            // Any exception below is logged and replaced by the fixed envelope in the catch block,
            // so callers get a string rather than an exception.
            try
            {
                // This instance is created only to obtain T's property list, and it needs a public
                // parameterless constructor.
                T v = Activator.CreateInstance<T>();
                PropertyInfo[] p = v.GetType().GetProperties();
                // JsonConvert.ToString quotes and escapes the message, so quotes or line breaks in
                // it stay valid JSON.
                string message = JsonConvert.ToString(SISString.TryStr(obj.Message, ""));

                // MsgCode is written as a bare number, giving e.g. {"MsgCode":1,"Message":"ok" at
                // this point. The closing brace is added at the end.
                string tmp = "{\"MsgCode\":" + obj.MsgCode + ",\"Message\":" + message;

                string tmpData = "";
                if (obj.Data != null)
                {
                    // Each list element becomes one JSON object, joined to the previous ones with
                    // a comma.
                    foreach (T item in obj.Data)
                    {
                        string tm = "";
                        foreach (var item1 in p)
                        {
                            string name = item1.Name.Trim();
                            Type t = item1.PropertyType;

                            object tobj = item1.GetValue(item, null);
                            // A property whose value is null is left out of the object rather than
                            // written as null.
                            if (tobj != null)//如果值为空，则跳过
                            {
                                // PropertyType is not unwrapped here, so decimal? has the type
                                // name Nullable`1 and matches neither numeric nor date. It goes
                                // through the final branch as a quoted string. A plain decimal
                                // Price of 12.5 is written as "Price":12.5.
                                if (t.Name.ToLower().IndexOf("dec") >= 0 || t.Name.ToLower().IndexOf("int") >= 0)//如果是数值类型
                                {
                                    if (tm == "")
                                    {
                                        tm = "\"" + name + "\":" + tobj.ToString();
                                    }
                                    else
                                    {
                                        tm = tm + ",\"" + name + "\":" + tobj.ToString();
                                    }
                                }
                                else if (t.Name.ToLower().IndexOf("datetime") >= 0)//如果是日起
                                {
                                    DateTime ddt = DateTime.Now;
                                    // The value is round-tripped through ToString and TryParse,
                                    // then formatted as yyyy-MM-dd HH:mm:ss. If parsing fails, the
                                    // property is omitted.
                                    if (DateTime.TryParse(tobj.ToString(), out ddt))
                                    {
                                        if (tm == "")
                                        {
                                            tm = "\"" + name + "\":\"" + ddt.ToString("yyyy-MM-dd HH:mm:ss") + "\"";
                                        }
                                        else
                                        {
                                            tm = tm + ",\"" + name + "\":\"" + ddt.ToString("yyyy-MM-dd HH:mm:ss") + "\"";
                                        }
                                    }

                                }

                                else//如果不是数值类型或者不是日期类型
                                {
                                    if (tm == "")
                                    {
                                        // Any other value is converted with ToString, then quoted
                                        // and escaped, so a Content of abc becomes
                                        // "Content":"abc".
                                        tm = "\"" + name + "\":" + JsonConvert.ToString(tobj.ToString());
                                    }
                                    else
                                    {
                                        tm = tm + ",\"" + name + "\":" + JsonConvert.ToString(tobj.ToString());
                                    }
                                }

                            }
                        }
                        // Wraps the collected pairs in braces. An element with no non-null
                        // property stays an empty string.
                        if (tm.Length > 0)
                        {
                            tm = "{" + tm + "}";
                        }

                        if (tmpData == "")
                        {
                            tmpData = tm;
                        }
                        else
                        {
                            tmpData = tmpData + "," + tm;
                        }
                    }
                }
                // A null or empty Data list, or one whose elements produced no text, is written as
                // "Data":null. A full example:
                // {"MsgCode":1,"Message":"","Data":[{"Content":"abc","Price":12.5,"Qty":2}]}.
                if (tmpData.Length > 0)
                {
                    tmpData = "\"Data\":[" + tmpData + "]";
                }
                else
                {
                    tmpData = "\"Data\":null";
                }

                tmp = tmp + "," + tmpData;

                tmp += "}";
                return tmp;
            }
            catch (Exception e)
            {
                LogWriter.WriteErrLog(e);
                // The fallback writes MsgCode as the quoted string "0", whereas the normal path
                // writes it as a bare number.
                return "{\"MsgCode\":\"0\",\"Message\":\"序列化返回信息出错！\",\"Data\":null}";
            }
        }
    }


    /// <summary>
    /// 企业参数
    /// </summary>
    public class GParm
    {
        /// <summary>
        /// 产品编号
        /// </summary>
        public string ProductId { get; set; }
        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProductName { get; set; }
        /// <summary>
        /// 笔画选择模式
        /// 默认=2，1可以横着写，2只能竖着写
        /// </summary>
        public string StroksMode { get; set; }
        /// <summary>
        /// 产品适用目录
        /// </summary>
        public string AppDir { get; set; }
        /// <summary>
        /// 是否显示单价：0=不显示，1=显示
        /// </summary>
        public string IsShowPrice { get; set; }
        /// <summary>
        /// 是否显示数量：0=不显示，1=显示
        /// </summary>
        public string IsShowQty { get; set; }
        /// <summary>
        /// 功能描述
        /// </summary>
        public string FuncTitle { get; set; }
        /// <summary>
        /// 最大手写描述长度：默认10
        /// </summary>
        public string MaxLength { get; set; }
        /// <summary>
        /// 打印摘要
        /// </summary>
        public string VchPrintMemo { get; set; }
        /// <summary>
        /// 加价
        /// </summary>
        public decimal? NumPriceAdd { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal? NumNum { get; set; }
        /// <summary>
        /// 是否隐藏切换字符输入方式按钮：0=不隐藏(默认），1=隐藏
        /// </summary>
        public string IsHideSwitchOldBtn { get; set; }
    }




    /// <summary>
    /// 手写写入初始化对象
    /// </summary>
    public class WirteHandelInitDto
    {
        /// <summary>
        /// Sets a default for every property, so a new instance is complete before any caller
        /// values are applied. MaxLength is an int here with a default of 10, while GParm carries
        /// it as a string.
        /// </summary>
        public WirteHandelInitDto()
        {
            this.ProductId = "HSK9";
            this.ProductName = "汇食客9";
            // The default stroke mode is 2, the same value that Init in MainLib falls back to.
            this.StroksMode = "2";
            this.IsShowPrice = "0";
            this.IsShowQty = "0";
            this.FuncTitle = "";
            this.VchPrintMemo = "";
            // Price add and quantity default to zero, and both are non-nullable decimals in this
            // type.
            this.NumPriceAdd = 0.0M;
            this.NumNum = 0.0M;
            this.MaxLength = 10;
            this.IsHideSwitchOldBtn = "0";
        }

        /// <summary>
        /// 产品编号
        /// </summary>
        public string ProductId { get; set; }
        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// 笔画选择模式
        /// 默认=2，1可以横着写，2只能竖着写
        /// </summary>
        public string StroksMode { get; set; }

        /// <summary>
        /// 是否显示单价：0=不显示，1=显示
        /// </summary>
        public string IsShowPrice { get; set; }

        /// <summary>
        /// 是否显示数量：0=不显示，1=显示
        /// </summary>
        public string IsShowQty { get; set; }

        /// <summary>
        /// 功能描述
        /// </summary>
        public string FuncTitle { get; set; }

        /// <summary>
        /// 打印摘要
        /// </summary>
        public string VchPrintMemo { get; set; }

        /// <summary>
        /// 最大长度
        /// </summary>
        public int MaxLength { get; set; }

        /// <summary>
        /// 加价
        /// </summary>
        public decimal NumPriceAdd { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal NumNum { get; set; }

        /// <summary>
        /// 是否隐藏切换字符输入方式按钮：0=不隐藏(默认），1=隐藏
        /// </summary>
        public string IsHideSwitchOldBtn { get; set; }
    }

    /// <summary>
    /// 结果对象,
    /// 如果MsgCode<=0表示失败，MsgCode>0则表示成功
    /// </summary>
    public class GResult<T>
    {
        /// <summary>
        /// 消息编制，大于0表示成功，小于等于0表示失败
        /// </summary>
        public int MsgCode { get; set; }
        /// <summary>
        /// 消息
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// 数据
        /// </summary>
        public List<T> Data { get; set; }
    }



    /// <summary>
    /// 手写完成后得到的数据内容
    /// </summary>
    public class GHWContent
    {
        /// <summary>
        /// 手写内容
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 价格
        /// </summary>
        public decimal Price { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }
    }
}
