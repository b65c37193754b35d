using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using JalviNo.Dinner.Store.Middleware.Models.Printer;

namespace JalviNo.Dinner.Store.Services.Common
{
    /// <summary>
    /// The services' in-process cache: values by key, and hashes (field -> value) by key that expire after a time.
    /// </summary>
    public class ComponentCache
    {
        public static readonly ComponentCache Instance = new ComponentCache();

        private readonly ConcurrentDictionary<string, object> values = new ConcurrentDictionary<string, object>();
        private readonly ConcurrentDictionary<string, Tuple<DateTime, ConcurrentDictionary<string, string>>> hashes =
            new ConcurrentDictionary<string, Tuple<DateTime, ConcurrentDictionary<string, string>>>();

        public T Get<T>(string key)
        {
            object value;
            return values.TryGetValue(key, out value) && value is T ? (T)value : default(T);
        }

        public void Set(string key, object value)
        {
            values[key] = value;
        }

        public void Remove(string key)
        {
            object value;
            values.TryRemove(key, out value);
        }

        public bool Contains(string key)
        {
            return values.ContainsKey(key);
        }

        /// <summary>
        /// Sets one field of the hash under key; the hash expires expireSeconds from now.
        /// </summary>
        public void SetHash(string field, string key, string value, int expireSeconds)
        {
            var hash = GetAll(key);
            hash[field] = value;
            hashes[key] = Tuple.Create(DateTime.Now.AddSeconds(expireSeconds), new ConcurrentDictionary<string, string>(hash));
        }

        /// <summary>
        /// The fields of the hash under key (empty once it has expired).
        /// </summary>
        public Dictionary<string, string> GetAll(string key)
        {
            Tuple<DateTime, ConcurrentDictionary<string, string>> hash;
            if (!hashes.TryGetValue(key, out hash) || hash.Item1 < DateTime.Now)
                return new Dictionary<string, string>();
            return hash.Item2.ToDictionary(p => p.Key, p => p.Value);
        }

        public void RemoveHash(string field, string key)
        {
            Tuple<DateTime, ConcurrentDictionary<string, string>> hash;
            string value;
            if (hashes.TryGetValue(key, out hash))
                hash.Item2.TryRemove(field, out value);
        }

        /// <summary>
        /// The label template a label printer uses while it has none of its own: 40 x 30 mm, every item with a sample.
        /// </summary>
        public List<LaeblPrintModel> GetDefaultLablePrintTmp()
        {
            Func<string, string, float, float, PrintLabe> item = (title, demo, x, y) =>
                new PrintLabe { id = title, title = title, demo = demo, x = x, y = y, scale = 1, pages_w = 40, pages_h = 30, select = true };
            return new List<LaeblPrintModel>
            {
                new LaeblPrintModel
                {
                    tid = 1, title = "默认模板", pages_w = 40, pages_h = 30, is_select_use = true,
                    printLabelList = new List<PrintLabe>
                    {
                        item("序号", "1/1", 2, 2), item("取餐号", "取餐号:001", 18, 2), item("品项", "招牌奶茶", 2, 7),
                        item("做法", "少糖;", 2, 12), item("备注", "备注:", 2, 16), item("时间", "2024/01/01 12:00", 2, 20),
                        item("售价", "￥12.00", 28, 20), item("自定义", "谢谢惠顾", 2, 25)
                    }
                }
            };
        }
    }
}
