using System;
using Enterprise.Tests.Common;
using JalviNo.Dinner.SocketMiddleware.Model;
using JalviNo.Dinner.WCT3.Client;
using JalviNo.Dinner.WCT3.ClientService;
using JalviNo.Dinner.WCT3.ClientService.ServiceContainer;
using Xunit;

namespace Enterprise.Tests.WCT3
{
    /// <summary>
    /// The helper's member cache (009 MemberCacheMgr) over the member service's lookups in the store database.
    /// </summary>
    public partial class BootupTests
    {
        void AddMembers()
        {
            Bootup.SaveDBConfig(store);
            MemberCacheMgr.cache.Clear();
            TestDatabases.Psql("wct3helper", "-c", "INSERT INTO cybr_m_member (vch_memberno, vch_tel, vch_openid, vch_sxid, num_amount, num_realamount, num_point, ch_state, dt_update) "
                + "VALUES ('M1', '13900000001', 'o1', 's1', 100, 80, 5, '1', now() - interval '1 hour'), ('M2', '13900000002', 'o2', 's2', 0, 0, 0, '0', now())");
        }

        [Fact]
        public void EachLookupKeyFindsTheOneCachedMember()
        {
            AddMembers();

            MemberInfo member = MemberCacheMgr.GetMemberInfo("", "13900000001", "", "", "0001");

            Assert.Equal("M1", member.memberno);
            Assert.Equal(100m, member.amount);
            Assert.Equal(80m, member.realamount);
            Assert.Equal(5m, member.point);
            Assert.Same(member, MemberCacheMgr.GetMemberInfo("s1", "", "", "", ""));
            Assert.Same(member, MemberCacheMgr.GetMemberInfo("", "", "M1", "", ""));
            Assert.Same(member, MemberCacheMgr.GetMemberInfo("", "", "", "o1", ""));
            Assert.Null(MemberCacheMgr.GetMemberInfo("", "13900000002", "", "", ""));
            Assert.Null(MemberCacheMgr.GetMemberInfo("", "", "", "", ""));
            Assert.Equal("M1", ((MemberInfo)ServiceClient.Invoke("IMemberClientService", "GetMemberInfo", "{\"phone\":\"13900000001\"}").Data).memberno);
            Assert.Equal("会员不存在", ServiceClient.Invoke("IMemberClientService", "GetMemberInfo", "{\"openid\":\"o2\"}").Msg);
        }

        [Fact]
        public void CachedMemberIsReloadedWhenItChangedOnAnotherDayOrWasRemoved()
        {
            AddMembers();
            MemberInfo member = MemberCacheMgr.GetMemberInfo("", "", "M1", "", "");

            TestDatabases.Psql("wct3helper", "-c", "UPDATE cybr_m_member SET num_amount = 60");
            Assert.Same(member, MemberCacheMgr.GetMemberInfo("", "", "M1", "", ""));
            Assert.Equal(60m, member.amount);

            TestDatabases.Psql("wct3helper", "-c", "UPDATE cybr_m_member SET dt_update = now()");
            MemberInfo changed = MemberCacheMgr.GetMemberInfo("", "", "M1", "", "");
            Assert.NotSame(member, changed);
            Assert.Equal(60m, changed.amount);

            MemberCacheMgr.cache["M1"].CacheDate = DateTime.Now.AddDays(-1);
            MemberInfo nextDay = MemberCacheMgr.GetMemberInfo("", "", "M1", "", "");
            Assert.NotSame(changed, nextDay);
            Assert.Same(nextDay, MemberCacheMgr.GetMemberInfo("", "", "M1", "", ""));

            MemberCacheMgr.RemoveCacheMember("M1");
            Assert.NotSame(nextDay, MemberCacheMgr.GetMemberInfo("", "", "M1", "", ""));
        }
    }
}
