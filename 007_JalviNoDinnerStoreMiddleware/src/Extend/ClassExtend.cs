/*
 * Reflection helpers that copy an object's public properties to and from string dictionaries. One
 * scheme keys each property by its DescriptionAttribute text and handles string, bool, int and
 * decimal values. The other gathers bool properties marked with SettingEnabledAttribute into one
 * comma-separated entry per group name. SetDictionaryValue and GetDictionaryValue mirror each
 * other, as do SetSettingEnabledValue and GetSettingEnabledValue, so a dictionary written by one
 * can be read back by the other.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Reflection;
using System.Collections.Generic;

namespace JalviNo.Dinner.Store.Middleware.Extend
{
    /// <summary>
    /// 反射相关扩展
    /// </summary>
    public static class ClassExtend
    {
        /// <summary>
        /// 实体类根绝具体的Description特性加载获取其属性值
        /// </summary>
        /// <param name="oriclass"></param>
        /// <returns></returns>
        public static List<string> GetDescriptionList<T>(T oriclass)
        {
            // GetType gives the runtime type, not T, so a derived object exposes all of its
            // properties; a null argument throws here.
            Type type = oriclass.GetType();
            return GetDescriptionList(type);
        }

        public static List<string> GetDescriptionList(Type type)
        {
            // Interfaces and value types return null rather than an empty list, so callers must
            // test for null.
            if (type.IsClass == false)
            {
                return null;
            }
            List<string> list = new List<string>();
            // GetProperties returns public properties, inherited ones included, in no order the
            // code fixes, so the list order is not guaranteed.
            PropertyInfo[] pList = type.GetProperties();
            foreach (PropertyInfo p in pList)
            {
                string description = GetDescription(p);
                if (!string.IsNullOrEmpty(description))
                {
                    list.Add(description);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns "" when the property has no DescriptionAttribute, so every caller here treats a
        /// Description with empty text the same as none.
        /// </summary>
        public static string GetDescription(this PropertyInfo obj)
        {
            object[] attributes = obj.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes == null || attributes.Length == 0)
            {
                return "";
            }
            DescriptionAttribute descriptionAttribute = (DescriptionAttribute)attributes[0];
            return descriptionAttribute.Description;
        }
        /// <summary>
        /// 设置值根绝具体的Description特性加载获取其属性值
        /// </summary>
        /// <param name="oriclass"></param>
        /// <returns></returns>
        public static bool SetDictionaryValue<T>(T oriclass, Dictionary<string, string> dic)
        {
            Type type = oriclass.GetType();
            if (type.IsClass == false)
            {
                return false;
            }
            PropertyInfo[] pList = type.GetProperties();
            foreach (PropertyInfo p in pList)
            {
                string description = GetDescription(p);
                if (string.IsNullOrEmpty(description))
                {
                    continue;
                }

                // With one argument this binds to the private TryGetValue extension below, which
                // yields null for a missing key; the property then keeps its current value.
                var antityVal = dic.TryGetValue(description);
                if (antityVal == null)
                {
                    continue;
                }

                // Only string, bool, int and decimal properties are written; a described property
                // of any other type is left alone.
                if (p.PropertyType == typeof(string))
                {
                    p.SetValue(oriclass, antityVal, null);
                }
                else if (p.PropertyType == typeof(bool))
                {
                    // "1", "Y" and any casing of "true" give true; every other text, including "y"
                    // and "yes", sets false.
                    p.SetValue(oriclass, antityVal == "1" || antityVal == "Y" || antityVal.ToLower() == "true", null);
                }
                else if (p.PropertyType == typeof(decimal))
                {
                    decimal res = 0;
                    // A failed parse still sets the property, to 0, so "abc" overwrites an
                    // existing value; parsing uses the current culture.
                    decimal.TryParse(antityVal, out res);
                    p.SetValue(oriclass, res, null);
                }
                else if (p.PropertyType == typeof(Int32))
                {
                    Int32 res = 0;
                    Int32.TryParse(antityVal, out res);
                    p.SetValue(oriclass, res, null);
                }
            }
            // True whenever the type is a class, even if no property matched a key.
            return true;
        }
        /// <summary>
        /// 获取键值对根绝具体的Description特性加载获取其属性值
        /// </summary>
        /// <param name="oriclass"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetDictionaryValue<T>(T oriclass)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // The reverse of SetDictionaryValue.
            Type type = oriclass.GetType();
            if (type.IsClass == false)
            {
                // Unlike GetDescriptionList, a non-class type gives an empty dictionary here.
                return dic;
            }

            string stringVal = string.Empty;
            PropertyInfo[] pList = type.GetProperties();
            foreach (PropertyInfo p in pList)
            {
                var antityDescription = GetDescription(p);
                if (string.IsNullOrEmpty(antityDescription))
                {
                    continue;
                }


                if (p.PropertyType == typeof(bool))
                {
                    var antityVal = p.GetValue(oriclass, null);
                    // Written as "1" or "0", both of which SetDictionaryValue reads back as the
                    // same bool.
                    stringVal = Convert.ToBoolean(antityVal) ? "1" : "0";
                    // Add throws ArgumentException if two properties carry the same description
                    // text.
                    dic.Add(antityDescription, stringVal);

                }
                else if (p.PropertyType == typeof(string))
                {
                    var antityVal = p.GetValue(oriclass, null);
                    // A null string property is written as an empty one.
                    stringVal = Convert.ToString(antityVal);
                    dic.Add(antityDescription, stringVal);
                }
                else if (p.PropertyType == typeof(Int32) || p.PropertyType == typeof(decimal))
                {
                    var antityVal = p.GetValue(oriclass, null);
                    // ToString uses the current culture, matching the culture-sensitive TryParse
                    // on the way back; for example 12.5m becomes "12.5" where the decimal
                    // separator is a dot.
                    stringVal = antityVal.ToString();
                    dic.Add(antityDescription, stringVal);
                }

            }
            return dic;
        }
        /// <summary>
        /// 设置值根绝具体的SettingEnabled特性加载获取其属性值
        /// </summary>
        /// <param name="oriclass"></param>
        /// <returns></returns>
        public static bool SetSettingEnabledValue<T>(T oriclass, Dictionary<string, string> dic)
        {
            Type type = oriclass.GetType();
            if (type.IsClass == false)
            {
                return false;
            }
            PropertyInfo[] pList = type.GetProperties();
            foreach (PropertyInfo p in pList)
            {
                var attr = GetSettingEnabled(p);
                // Only bool properties with a non-empty group are handled; all others are skipped
                // without notice.
                if (attr != null && !string.IsNullOrEmpty(attr.GroupName) && p.PropertyType == typeof(bool))
                {
                    // A flag with no Name is matched by its property name, as GetSettingEnabledValue
                    // writes it.
                    string name = string.IsNullOrEmpty(attr.Name) ? p.Name : attr.Name;

                    // A missing group leaves the flag unchanged, while a group present with ""
                    // sets it false.
                    var antityVal = dic.TryGetValue(attr.GroupName);
                    if (antityVal == null)
                    {
                        continue;
                    }

                    // Wrapping both sides in commas makes the match whole-item: for the value
                    // ",A,BC" the name "A" matches via ",A," but "B" does not, since ",B," never
                    // occurs.
                    if (("," + antityVal + ",").Contains("," + name + ","))
                    {
                        p.SetValue(oriclass, true, null);
                    }
                    else
                    {
                        p.SetValue(oriclass, false, null);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 获取键值对根绝具体的SettingEnabled特性加载获取其属性值
        /// </summary>
        /// <param name="oriclass"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetSettingEnabledValue<T>(T oriclass)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            Type type = oriclass.GetType();
            if (type.IsClass == false)
            {
                return dic;
            }

            string dicValue = string.Empty;
            PropertyInfo[] pList = type.GetProperties();
            foreach (PropertyInfo p in pList)
            {
                //非bool类型跳过
                if (p.PropertyType != typeof(bool))
                {
                    continue;
                }
                var attr = GetSettingEnabled(p);
                if (attr != null)
                {
                    if (string.IsNullOrEmpty(attr.GroupName))
                    {
                        continue;
                    }

                    // For a group already seen, a true flag appends ",Name" to its entry and a
                    // false one leaves the entry as it is.
                    if (dic.TryGetValue(attr.GroupName, out dicValue))
                    {

                        if ((bool)p.GetValue(oriclass, null))
                        {
                            if (string.IsNullOrEmpty(attr.Name))
                            {
                                dicValue += "," + p.Name;
                            }
                            else
                            {
                                dicValue = dicValue + "," + attr.Name;
                            }


                            dic[attr.GroupName] = dicValue;
                            continue;
                        }
                        continue;
                    }

                    // For the first flag of a group, a false value still records the group with
                    // "", so every group key appears even when all its flags are off.
                    if (!(bool)p.GetValue(oriclass, null))
                    {
                        dic.Add(attr.GroupName, "");
                        continue;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(attr.Name))
                        {
                            dicValue = "," + p.Name;
                        }
                        else
                        {
                            dicValue = "," + attr.Name;
                        }
                    }
                    // Trace for group G with flags A true, B false, C true: A adds ",A", B changes
                    // nothing, C appends to give ",A,C"; had A been false, the entry would go ""
                    // then ",C".
                    dic.Add(attr.GroupName, dicValue);
                }
            }
            return dic;
        }

        /// <summary>
        /// 获取实体类中SettingEnabled特性的分组名称列表
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<string> GetSettingEnabledGroupNameList(Type type)
        {
            // Returns null for interfaces and value types, like GetDescriptionList.
            if (type.IsClass == false)
            {
                return null;
            }
            List<string> list = new List<string>();
            PropertyInfo[] pList = type.GetProperties();
            foreach (PropertyInfo p in pList)
            {
                var attr = GetSettingEnabled(p);
                if (attr != null && !string.IsNullOrEmpty(attr.GroupName))
                {
                    // One entry per marked property, whatever its type, so a group with several
                    // flags appears several times.
                    list.Add(attr.GroupName);
                }
            }
            return list;
        }

        public static SettingEnabledAttribute GetSettingEnabled(this PropertyInfo obj)
        {
            // Returns null when the property has no SettingEnabledAttribute; since the attribute
            // disallows multiples, attributes[0] is the only one.
            object[] attributes = obj.GetCustomAttributes(typeof(SettingEnabledAttribute), false);
            if (attributes == null || attributes.Length == 0)
            {
                return null;
            }
            SettingEnabledAttribute setting = (SettingEnabledAttribute)attributes[0];
            return setting;
        }

        /// <summary>
        /// 尝试根据key获取dictionary的值
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <typeparam name="T2"></typeparam>
        /// <param name="_dic"></param>
        /// <param name="_key"></param>
        /// <param name="_default"></param>
        /// <returns></returns>
        static T2 TryGetValue<T1, T2>(this Dictionary<T1, T2> _dic, T1 _key, T2 _default = default(T2))
        {
            // Two lookups, ContainsKey then the indexer; a missing key gives _default, which is
            // null for the string values used above.
            if (_dic.ContainsKey(_key))
            {
                return _dic[_key];
            }
            else
                return _default;
        }
    }
}
