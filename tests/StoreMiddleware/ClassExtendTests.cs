using System.ComponentModel;
using JalviNo.Dinner.Store.Middleware.Extend;
using Xunit;

namespace Enterprise.Tests.StoreMiddleware
{
    /// <summary>A settings object saved as key/value pairs by its Description and SettingEnabled attributes, and loaded back.</summary>
    public class ClassExtendTests
    {
        private class Settings
        {
            [Description("rate")] public decimal Rate { get; set; }
            [Description("memo")] public string Memo { get; set; }
            [Description("count")] public int Count { get; set; }
            [SettingEnabled("pay")] public bool Cash { get; set; }
            [SettingEnabled("pay", "WX")] public bool WeChat { get; set; }
            [SettingEnabled("pay")] public bool Card { get; set; }
        }

        [Fact]
        public void Settings_SurviveASaveAndLoad_WithDecimalsUnsetTextsAndUnnamedFlags()
        {
            var saved = new Settings { Rate = 0.85m, Count = 3, Cash = true, WeChat = true };

            var values = ClassExtend.GetDictionaryValue(saved);
            foreach (var flag in ClassExtend.GetSettingEnabledValue(saved))
                values.Add(flag.Key, flag.Value);
            var loaded = new Settings { Card = true, Memo = "old" };
            ClassExtend.SetDictionaryValue(loaded, values);
            ClassExtend.SetSettingEnabledValue(loaded, values);

            Assert.Equal(0.85m, loaded.Rate);
            Assert.Equal("", loaded.Memo);
            Assert.Equal(3, loaded.Count);
            Assert.True(loaded.Cash);
            Assert.True(loaded.WeChat);
            Assert.False(loaded.Card);
        }
    }
}
