/*
 * Returns a member's full record from a process-wide dictionary keyed by member number, refreshing
 * it from the member service only when needed. GetMemberInfo first asks the service for a small
 * summary and returns null if there is none. GetMemberInfoCache then reuses the cached full record
 * unless it was cached on an earlier calendar day or the summary's update time is newer, in which
 * case GetMemberFromDB fetches it again. On every non-null path the balance, point, ticket and
 * level fields are copied from the summary onto the returned record. RemoveCacheMember drops one
 * entry so the next lookup refetches it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace JalviNo.Dinner.WCT3.ClientService
{
    /// <summary>
    /// 会员信息
    /// </summary>
    public class MemberCacheItem
    {
        /// <summary>
        /// Set to the fetch time, but compared by date only, so an entry goes stale at the first
        /// lookup after local midnight.
        /// </summary>
        public DateTime CacheDate { get; set; }
        public JalviNo.Dinner.SocketMiddleware.Model.MemberInfo Member { get; set; }
    }
    public static class MemberCacheMgr
    {
        public static object LOCK_ITEM = new object();
        public static ConcurrentDictionary<string, MemberCacheItem> cache = null;
        static JalviNo.Dinner.WCT3.ClientService.Services.MemberClientService memberClientService = null;
        /// <summary>
        /// Runs once before first use of the class: creates the dictionary and resolves the member
        /// service; the "as" cast yields null if the container holds a different
        /// IMemberClientService type, and MemberService calls would then throw.
        /// </summary>
        static MemberCacheMgr()
        {
            if (cache == null)
            {
                lock (LOCK_ITEM)
                {
                    if (cache == null)
                        cache = new ConcurrentDictionary<string, MemberCacheItem>();
                }               
            }
            memberClientService = JalviNo.Dinner.WCT3.ClientService.ServiceContainer.ClientServiceContainer.Instance.GetService<SocketMiddleware.Interface.IMemberClientService>() as JalviNo.Dinner.WCT3.ClientService.Services.MemberClientService;

        }
        public static JalviNo.Dinner.WCT3.ClientService.Services.MemberClientService MemberService {
            get
            {
                return memberClientService;
            }
        }


        /// <summary>
        /// All five identifiers go only to GetMemberMini; null comes back both when no member
        /// matches and when the full record cannot be fetched.
        /// </summary>
        public static JalviNo.Dinner.SocketMiddleware.Model.MemberInfo GetMemberInfo(string sxid, string phone, string memberno, string openid, string branchno)
        {
            //1、先查询会员最小信息确认是否有会员 没有则直接返回
            JalviNo.Dinner.WCT3.ClientMiddleWare.Model.MemberInfoMini miniitem = MemberService.GetMemberMini(sxid, phone, memberno, openid, branchno);
            if (miniitem == null)
                return null;
            //2、有会员信息后看缓存是否需要更新  
            JalviNo.Dinner.SocketMiddleware.Model.MemberInfo mtitem = GetMemberInfoCache(miniitem.memberno, miniitem.update_time, miniitem,sxid,  phone, openid);
            return mtitem;
        }
        /// <summary>
        /// curupdatetime is the summary's update_time and is compared against the cached record's
        /// own update_time.
        /// </summary>
        private static JalviNo.Dinner.SocketMiddleware.Model.MemberInfo GetMemberInfoCache(string memberno, DateTime curupdatetime, 
                                                                                         JalviNo.Dinner.WCT3.ClientMiddleWare.Model.MemberInfoMini membermini,
                                                                                         string sxid,  string phone, string openid)
        {
            //1、如果缓存中存在
            if (cache.ContainsKey(memberno))
            {
                MemberCacheItem item = cache[memberno];
                // Example: an entry cached yesterday at 23:50 is refetched today even with an
                // unchanged update_time; one cached today with update_time 10:00 is refetched when
                // the summary reports 10:05.
                if (item != null)
                {
                    //缓存过期或信息有变化
                    if (item.CacheDate.Date != DateTime.Now.Date || item.Member.update_time < curupdatetime)
                    {
                        //如果有更新则从数据库查询
                        MemberCacheItem newcacheitem = GetMemberFromDB(memberno,sxid,  phone, openid);
                        // A successful refetch replaces the entry with a new CacheDate; a failed
                        // one returns null while the older entry stays in the dictionary.
                        if (newcacheitem != null)
                        {
                            // The summary values overwrite those from the full record, so balances
                            // and level data always come from the summary lookup.
                            newcacheitem.Member.amount = membermini.amount;
                            newcacheitem.Member.money = membermini.money;
                            newcacheitem.Member.point = membermini.point;
                            newcacheitem.Member.realamount = membermini.realamount;
                            newcacheitem.Member.ticketCount = membermini.ticketCount;
                            newcacheitem.Member.vch_realamount = membermini.vch_realamount;
                            newcacheitem.Member.DisplayUpgrade = membermini.DisplayUpgrade;
                            newcacheitem.Member.CurrentLevel = membermini.CurrentLevel;
                            newcacheitem.Member.NextLevel = membermini.NextLevel;
                            newcacheitem.Member.LevelText = membermini.LevelText;
                            cache[memberno] = newcacheitem;
                            return newcacheitem.Member;
                        }
                        else
                        {
                            //缓存到更新则返回空  确保手机端可以重登
                            return null;
                        }
                    }
                    else
                    {
                        // Fresh entry: the cached instance is changed in place, so record objects
                        // already handed to earlier callers see these new values too.
                        item.Member.amount = membermini.amount;
                        item.Member.money = membermini.money;
                        item.Member.point = membermini.point;
                        item.Member.realamount = membermini.realamount;
                        item.Member.ticketCount = membermini.ticketCount;
                        item.Member.vch_realamount = membermini.vch_realamount;
                        item.Member.DisplayUpgrade = membermini.DisplayUpgrade;
                        item.Member.CurrentLevel = membermini.CurrentLevel;
                        item.Member.NextLevel = membermini.NextLevel;
                        item.Member.LevelText = membermini.LevelText;
                        return item.Member;
                    }
                }
            }
            //缓存中不存在则从数据库中获取
            MemberCacheItem newitem = GetMemberFromDB(memberno,sxid,  phone, openid);
            // Reached when the key is absent or its stored item is null.
            if (newitem != null)
            {
                newitem.Member.amount = membermini.amount;
                newitem.Member.money = membermini.money;
                newitem.Member.point = membermini.point;
                newitem.Member.realamount = membermini.realamount;
                newitem.Member.ticketCount = membermini.ticketCount;
                newitem.Member.vch_realamount = membermini.vch_realamount;
                newitem.Member.DisplayUpgrade = membermini.DisplayUpgrade;
                newitem.Member.CurrentLevel = membermini.CurrentLevel;
                newitem.Member.NextLevel = membermini.NextLevel;
                newitem.Member.LevelText = membermini.LevelText;
                // If another thread added this key in the meantime, or a null item sits under it,
                // TryAdd keeps that entry and leaves newitem uncached, yet newitem is still
                // returned.
                cache.TryAdd(memberno, newitem);
                return newitem.Member;
            }
            else
                return null;
        }
        /// <summary>
        /// A missing key is ignored; TryRemove just returns false.
        /// </summary>
        public static void RemoveCacheMember(string memberno)
        {
            MemberCacheItem item;
            cache.TryRemove(memberno,out item);
        }        
        /// <summary>
        /// Only the member number is used for the lookup; null when the service finds no record,
        /// otherwise wrapped with CacheDate set to now.
        /// </summary>
        private static MemberCacheItem GetMemberFromDB(string memberno, string sxid,  string phone, string openid)
        {                        
            JalviNo.Dinner.SocketMiddleware.Model.MemberInfo item = MemberService.GetMember(memberno);
            if (item != null)
            {
                MemberCacheItem newcacheitem = new MemberCacheItem();
                newcacheitem.Member = item;
                newcacheitem.CacheDate = DateTime.Now;
                return newcacheitem;
            }
            else
                return null;
        }
    }
}
