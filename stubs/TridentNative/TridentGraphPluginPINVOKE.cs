// Stand-in for the Trident SDK's native layer under the SWIG wrappers (TridentGraphPluginPINVOKE): the
// LINE social graph plugin, done in managed code. Sign-in here is a guest with no LINE account, so there
// is no current graph provider and every graph request answers with the invalid-credential error.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Trident
{
    internal static class TridentGraphPluginPINVOKE
    {
        /// <summary>The stand-in raises no native exceptions, so none is ever pending.</summary>
        internal static class SWIGPendingException
        {
            public static bool Pending { get { return false; } }

            public static Exception Retrieve()
            {
                return null;
            }
        }

        internal class PageRecord
        {
            public int offset, limit, count, total;
            public object list;

            public PageRecord Copy()
            {
                return (PageRecord)MemberwiseClone();
            }
        }

        internal class ProviderRecord
        {
            public GraphProvider.SwigDelegateGraphProvider_0 providerId;
        }

        private static readonly IntPtr defaultMessageEventType = Marshal.StringToHGlobalAnsi(string.Empty);

        /// <summary>
        /// Answers a graph request with the invalid-credential error, in the shape of the request's
        /// callback: (isSuccess, isCache, data, error, context) or (isSuccess, error, context).
        /// </summary>
        private static void Refuse(Delegate callback, IntPtr context)
        {
            // The callback runs before the request call returns, with no network round trip.
            TridentPINVOKE.WithError((int)GraphService.GraphServiceErrors.InvalidCredentialError, "no LINE account is signed in", error =>
            {
                if (callback.Method.GetParameters().Length == 5)
                    callback.DynamicInvoke(false, false, IntPtr.Zero, error, context);
                else
                    callback.DynamicInvoke(false, error, context);
            });
        }

        // ---- GraphService
        public static IntPtr GraphService_SWIGUpcast(IntPtr cPtr) { return cPtr; }
        public static int GraphService_type(HandleRef self) { return (int)ServiceType.ServiceGraph; }
        /// <summary>
        /// The level is ignored here.
        /// </summary>
        public static void GraphService_setDebugLevel(HandleRef self, int level) { }
        public static string GraphService__moduleVersion() { return "stand-in"; }
        public static IntPtr GraphService_getCurrentGraphProvider(HandleRef self) { return IntPtr.Zero; }
        public static IntPtr GraphService__getGraphInterface_Profile(HandleRef self) { return IntPtr.Zero; }
        public static IntPtr GraphService__getGraphInterface_GameFriends(HandleRef self) { return IntPtr.Zero; }
        public static IntPtr GraphService__getGraphInterface_NonGameFriends(HandleRef self) { return IntPtr.Zero; }
        public static int GraphService_GRAPH_OFFSET_MIN_get() { return 0; }
        public static int GraphService_GRAPH_LIMIT_MAX_get() { return 100; }
        public static int GraphService_DEFAULT_MESSAGE_CHANNEL_get() { return 0; }
        public static IntPtr GraphService_DEFAULT_MESSAGE_EVENT_TYPE_get() { return defaultMessageEventType; }

        // ---- GraphProvider
        public static IntPtr new_GraphProvider() { return NativeObjects.Ptr(new ProviderRecord()); }
        public static IntPtr LineProviderGraphInterface_SWIGUpcast(IntPtr cPtr) { return cPtr; }
        public static int LineProviderGraphInterface_providerId(HandleRef self) { return (int)AuthProvider.AuthProviderLINE; }

        public static void GraphProvider_director_connect(HandleRef self, GraphProvider.SwigDelegateGraphProvider_0 providerId)
        {
            ProviderRecord record = NativeObjects.Get<ProviderRecord>(self);
            if (record != null) record.providerId = providerId;
        }

        public static int GraphProvider_providerId(HandleRef self)
        {
            ProviderRecord record = NativeObjects.Get<ProviderRecord>(self);
            return (record == null || record.providerId == null) ? (int)AuthProvider.AuthProviderNone : record.providerId();
        }

        // ---- GraphKeyResponse / GraphProfileResponse
        private static PageRecord Page(HandleRef handle) { return NativeObjects.Get<PageRecord>(handle) ?? new PageRecord(); }

        public static IntPtr new_GraphKeyResponse__SWIG_0() { return NativeObjects.Ptr(new PageRecord { list = new List<string>() }); }
        public static IntPtr new_GraphKeyResponse__SWIG_1(HandleRef rhs) { PageRecord p = Page(rhs).Copy(); p.list = new List<string>((List<string>)p.list ?? new List<string>()); return NativeObjects.Ptr(p); }
        public static void delete_GraphKeyResponse(HandleRef self) { NativeObjects.Delete(self.Handle); }
        public static int GraphKeyResponse_offset_get(HandleRef self) { return Page(self).offset; }
        public static void GraphKeyResponse_offset_set(HandleRef self, int value) { Page(self).offset = value; }
        public static int GraphKeyResponse_limit_get(HandleRef self) { return Page(self).limit; }
        public static void GraphKeyResponse_limit_set(HandleRef self, int value) { Page(self).limit = value; }
        public static int GraphKeyResponse_count_get(HandleRef self) { return Page(self).count; }
        public static void GraphKeyResponse_count_set(HandleRef self, int value) { Page(self).count = value; }
        public static int GraphKeyResponse_total_get(HandleRef self) { return Page(self).total; }
        public static void GraphKeyResponse_total_set(HandleRef self, int value) { Page(self).total = value; }
        public static IntPtr GraphKeyResponse_userKeys_get(HandleRef self) { return NativeObjects.Ptr(Page(self).list); }
        public static void GraphKeyResponse_userKeys_set(HandleRef self, HandleRef value) { Page(self).list = new List<string>(NativeObjects.Get<List<string>>(value) ?? new List<string>()); }

        public static IntPtr new_GraphProfileResponse__SWIG_0() { return NativeObjects.Ptr(new PageRecord { list = new List<object>() }); }
        public static IntPtr new_GraphProfileResponse__SWIG_1(HandleRef rhs) { PageRecord p = Page(rhs).Copy(); p.list = new List<object>((List<object>)p.list ?? new List<object>()); return NativeObjects.Ptr(p); }
        public static void delete_GraphProfileResponse(HandleRef self) { NativeObjects.Delete(self.Handle); }
        public static int GraphProfileResponse_offset_get(HandleRef self) { return Page(self).offset; }
        public static void GraphProfileResponse_offset_set(HandleRef self, int value) { Page(self).offset = value; }
        public static int GraphProfileResponse_limit_get(HandleRef self) { return Page(self).limit; }
        public static void GraphProfileResponse_limit_set(HandleRef self, int value) { Page(self).limit = value; }
        public static int GraphProfileResponse_count_get(HandleRef self) { return Page(self).count; }
        public static void GraphProfileResponse_count_set(HandleRef self, int value) { Page(self).count = value; }
        public static int GraphProfileResponse_total_get(HandleRef self) { return Page(self).total; }
        public static void GraphProfileResponse_total_set(HandleRef self, int value) { Page(self).total = value; }
        public static IntPtr GraphProfileResponse_userProfiles_get(HandleRef self) { return NativeObjects.Ptr(Page(self).list); }
        public static void GraphProfileResponse_userProfiles_set(HandleRef self, HandleRef value) { Page(self).list = new List<object>(NativeObjects.Get<List<object>>(value) ?? new List<object>()); }

        // ---- graph requests
        public static void GameFriendsGraphInterface__getGameFriendUserKeys__SWIG_0(HandleRef self, Delegate callback, IntPtr context, int offset, int limit, int cachePolicy) { Refuse(callback, context); }
        /// <summary>
        /// Paging, cache policy, key lists and message content are ignored by every request here;
        /// each one only refuses.
        /// </summary>
        public static void GameFriendsGraphInterface__getGameFriendUserKeys__SWIG_1(HandleRef self, Delegate callback, IntPtr context, int offset, int limit) { Refuse(callback, context); }
        public static void GameFriendsGraphInterface__getGameFriendUserKeys__SWIG_2(HandleRef self, Delegate callback, IntPtr context, int offset) { Refuse(callback, context); }
        public static void GameFriendsGraphInterface__getGameFriendUserKeys__SWIG_3(HandleRef self, Delegate callback, IntPtr context) { Refuse(callback, context); }
        public static void GameFriendsGraphInterface__getGameFriends__SWIG_0(HandleRef self, HandleRef userKeyListOfFriends, Delegate callback, IntPtr context, bool isWithProviderInfo, int cachePolicy) { Refuse(callback, context); }
        public static void GameFriendsGraphInterface__getGameFriends__SWIG_1(HandleRef self, HandleRef userKeyListOfFriends, Delegate callback, IntPtr context, bool isWithProviderInfo) { Refuse(callback, context); }
        public static void GameFriendsGraphInterface__getGameFriends__SWIG_2(HandleRef self, HandleRef userKeyListOfFriends, Delegate callback, IntPtr context) { Refuse(callback, context); }
        public static void GameFriendsGraphInterface__getGameFriends__SWIG_3(HandleRef self, Delegate callback, IntPtr context, int offset, int limit, bool isWithProviderInfo, int cachePolicy) { Refuse(callback, context); }
        public static void GameFriendsGraphInterface__getGameFriends__SWIG_4(HandleRef self, Delegate callback, IntPtr context, int offset, int limit, bool isWithProviderInfo) { Refuse(callback, context); }
        public static void GameFriendsGraphInterface__getGameFriends__SWIG_5(HandleRef self, Delegate callback, IntPtr context, int offset, int limit) { Refuse(callback, context); }
        public static void GameFriendsGraphInterface__getGameFriends__SWIG_6(HandleRef self, Delegate callback, IntPtr context, int offset) { Refuse(callback, context); }
        public static void GameFriendsGraphInterface__getGameFriends__SWIG_7(HandleRef self, Delegate callback, IntPtr context) { Refuse(callback, context); }
        public static void GraphService__getUserProfiles__SWIG_0(HandleRef self, HandleRef userKeyList, Delegate callback, IntPtr context, bool isWithProviderInfo, int cachePolicy) { Refuse(callback, context); }
        public static void GraphService__getUserProfiles__SWIG_1(HandleRef self, HandleRef userKeyList, Delegate callback, IntPtr context, bool isWithProviderInfo) { Refuse(callback, context); }
        public static void GraphService__getUserProfiles__SWIG_2(HandleRef self, HandleRef userKeyList, Delegate callback, IntPtr context) { Refuse(callback, context); }
        public static void LineProviderGraphInterface__getGameFriendUserKeys__SWIG_0(HandleRef self, Delegate callback, IntPtr context, int offset, int limit, int cachePolicy) { Refuse(callback, context); }
        public static void LineProviderGraphInterface__getGameFriendUserKeys__SWIG_1(HandleRef self, Delegate callback, IntPtr context, int offset, int limit) { Refuse(callback, context); }
        public static void LineProviderGraphInterface__getGameFriendUserKeys__SWIG_2(HandleRef self, Delegate callback, IntPtr context, int offset) { Refuse(callback, context); }
        public static void LineProviderGraphInterface__getGameFriendUserKeys__SWIG_3(HandleRef self, Delegate callback, IntPtr context) { Refuse(callback, context); }
        public static void LineProviderGraphInterface__getGameFriends__SWIG_0(HandleRef self, HandleRef userKeyListOfFriends, Delegate callback, IntPtr context, bool isWithProviderInfo, int cachePolicy) { Refuse(callback, context); }
        public static void LineProviderGraphInterface__getGameFriends__SWIG_1(HandleRef self, HandleRef userKeyListOfFriends, Delegate callback, IntPtr context, bool isWithProviderInfo) { Refuse(callback, context); }
        public static void LineProviderGraphInterface__getGameFriends__SWIG_2(HandleRef self, HandleRef userKeyListOfFriends, Delegate callback, IntPtr context) { Refuse(callback, context); }
        public static void LineProviderGraphInterface__getGameFriends__SWIG_3(HandleRef self, Delegate callback, IntPtr context, int offset, int limit, bool isWithProviderInfo, int cachePolicy) { Refuse(callback, context); }
        public static void LineProviderGraphInterface__getGameFriends__SWIG_4(HandleRef self, Delegate callback, IntPtr context, int offset, int limit, bool isWithProviderInfo) { Refuse(callback, context); }
        public static void LineProviderGraphInterface__getGameFriends__SWIG_5(HandleRef self, Delegate callback, IntPtr context, int offset, int limit) { Refuse(callback, context); }
        public static void LineProviderGraphInterface__getGameFriends__SWIG_6(HandleRef self, Delegate callback, IntPtr context, int offset) { Refuse(callback, context); }
        public static void LineProviderGraphInterface__getGameFriends__SWIG_7(HandleRef self, Delegate callback, IntPtr context) { Refuse(callback, context); }
        public static void LineProviderGraphInterface__getNonGameFriends__SWIG_0(HandleRef self, Delegate callback, IntPtr context, int offset, int limit, int cachePolicy) { Refuse(callback, context); }
        public static void LineProviderGraphInterface__getNonGameFriends__SWIG_1(HandleRef self, Delegate callback, IntPtr context, int offset, int limit) { Refuse(callback, context); }
        public static void LineProviderGraphInterface__getNonGameFriends__SWIG_2(HandleRef self, Delegate callback, IntPtr context, int offset) { Refuse(callback, context); }
        public static void LineProviderGraphInterface__getNonGameFriends__SWIG_3(HandleRef self, Delegate callback, IntPtr context) { Refuse(callback, context); }
        public static void LineProviderGraphInterface__getProfile__SWIG_0(HandleRef self, Delegate callback, IntPtr context, bool isWithProviderInfo, int cachePolicy) { Refuse(callback, context); }
        public static void LineProviderGraphInterface__getProfile__SWIG_1(HandleRef self, Delegate callback, IntPtr context, bool isWithProviderInfo) { Refuse(callback, context); }
        public static void LineProviderGraphInterface__getProfile__SWIG_2(HandleRef self, Delegate callback, IntPtr context) { Refuse(callback, context); }
        public static void LineProviderGraphInterface__sendMessage__SWIG_0(HandleRef self, int graphEventType, HandleRef providerKeyListOfReceivers, string messageContentJson, Delegate callback, IntPtr context, int toChannel, string messageEventType) { Refuse(callback, context); }
        public static void LineProviderGraphInterface__sendMessage__SWIG_1(HandleRef self, int graphEventType, HandleRef providerKeyListOfReceivers, string messageContentJson, Delegate callback, IntPtr context, int toChannel) { Refuse(callback, context); }
        public static void LineProviderGraphInterface__sendMessage__SWIG_2(HandleRef self, int graphEventType, HandleRef providerKeyListOfReceivers, string messageContentJson, Delegate callback, IntPtr context) { Refuse(callback, context); }
        public static void NonGameFriendsGraphInterface__getNonGameFriends__SWIG_0(HandleRef self, Delegate callback, IntPtr context, int offset, int limit, int cachePolicy) { Refuse(callback, context); }
        public static void NonGameFriendsGraphInterface__getNonGameFriends__SWIG_1(HandleRef self, Delegate callback, IntPtr context, int offset, int limit) { Refuse(callback, context); }
        public static void NonGameFriendsGraphInterface__getNonGameFriends__SWIG_2(HandleRef self, Delegate callback, IntPtr context, int offset) { Refuse(callback, context); }
        public static void NonGameFriendsGraphInterface__getNonGameFriends__SWIG_3(HandleRef self, Delegate callback, IntPtr context) { Refuse(callback, context); }
        public static void ProfileGraphInterface__getProfile__SWIG_0(HandleRef self, Delegate callback, IntPtr context, bool isWithProviderInfo, int cachePolicy) { Refuse(callback, context); }
        public static void ProfileGraphInterface__getProfile__SWIG_1(HandleRef self, Delegate callback, IntPtr context, bool isWithProviderInfo) { Refuse(callback, context); }
        public static void ProfileGraphInterface__getProfile__SWIG_2(HandleRef self, Delegate callback, IntPtr context) { Refuse(callback, context); }
    }
}
