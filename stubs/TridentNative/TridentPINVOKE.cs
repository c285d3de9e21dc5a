// Stand-in for the Trident SDK's native layer under the SWIG wrappers (TridentPINVOKE): what the native
// library does for AuthManager and the billing product records, done in managed code. Sign-in is plain:
// a guest account is made on this machine and there is no LINE account, so signing in with LINE fails.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Trident
{
    internal static class TridentPINVOKE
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

        internal class AuthState
        {
            public AuthProvider provider = AuthProvider.AuthProviderNone;
            public string userKey;
            public string accessToken;
            public long createdTime;
            public long expireTime;
            public AuthManager.WrapperAuthManagerCredentialsChangedCallbackDelegate credentialsChanged;
        }

        internal class ProductRecord
        {
            public string productId, currency, price, displayPrice, storeLocation;

            public ProductRecord Copy()
            {
                return (ProductRecord)MemberwiseClone();
            }
        }

        internal class ProductListRecord
        {
            public List<ProductRecord> products = new List<ProductRecord>();
        }

        private static readonly AuthState auth = new AuthState();

        /// <summary>Hands a native error to a callback for the length of the call, then frees it.</summary>
        internal static void WithError(int code, string message, Action<IntPtr> call)
        {
            IntPtr ptr = NativeObjects.Ptr(new Error.Record { code = code, message = message });
            try { call(ptr); }
            finally { NativeObjects.Delete(ptr); }
        }

        private static void WithString(string value, Action<IntPtr> call)
        {
            IntPtr ptr = value == null ? IntPtr.Zero : Marshal.StringToHGlobalAnsi(value);
            try { call(ptr); }
            finally { if (ptr != IntPtr.Zero) Marshal.FreeHGlobal(ptr); }
        }

        private static void CredentialsChanged()
        {
            AuthManager.WrapperAuthManagerCredentialsChangedCallbackDelegate callback = auth.credentialsChanged;
            if (callback == null) return;
            bool signedIn = auth.provider != AuthProvider.AuthProviderNone;
            WithString(auth.userKey, key => callback(signedIn, key, (int)auth.provider, IntPtr.Zero, IntPtr.Zero));
        }

        // ---- AuthManager
        public static IntPtr AuthManager_getInstance() { return NativeObjects.Ptr(auth); }
        public static bool AuthManager_isAuthorized(HandleRef self) { return auth.provider != AuthProvider.AuthProviderNone; }
        public static bool AuthManager_isAuthorizing(HandleRef self) { return false; }
        public static string AuthManager_getUserKey(HandleRef self) { return auth.userKey; }
        public static int AuthManager_getProviderId(HandleRef self) { return (int)auth.provider; }
        public static string AuthManager_getProviderKey(HandleRef self) { return null; }
        public static string AuthManager_getProviderToken(HandleRef self) { return null; }
        public static string AuthManager_getAccessToken(HandleRef self) { return auth.accessToken; }
        public static long AuthManager_getAccessTokenExpireTime(HandleRef self) { return auth.expireTime; }
        public static long AuthManager_getAccessTokenCreatedTime(HandleRef self) { return auth.createdTime; }
        public static bool AuthManager_didApplyKoreanTerms(HandleRef self) { return false; }

        public static void AuthManager_signOut(HandleRef self)
        {
            if (auth.provider == AuthProvider.AuthProviderNone) return;
            auth.provider = AuthProvider.AuthProviderNone;
            auth.userKey = null;
            auth.accessToken = null;
            auth.createdTime = auth.expireTime = 0;
            CredentialsChanged();
        }

        /// <summary>Only the guest provider is on this machine.</summary>
        public static IntPtr AuthManager__availableProviders(HandleRef self)
        {
            return NativeObjects.Ptr(new List<int> { (int)AuthProvider.AuthProviderGuest });
        }

        public static void AuthManager__setCredentialsChangedCallback(HandleRef self, AuthManager.WrapperAuthManagerCredentialsChangedCallbackDelegate callback)
        {
            auth.credentialsChanged = callback;
        }

        // A guest account is never reset nor migrated here, so these handlers are kept and never asked.
        public static void AuthManager__setAuthResetGuestUserHandler(HandleRef self, AuthManager.WrapperAuthResetGuestUserHandlerDelegate handler) { }
        public static void AuthManager__setAuthUserDataMigrationOptionHandler(HandleRef self, AuthManager.WrapperAuthUserDataMigrationHandlerDelegate handler) { }
        public static void AuthManager__resetGuestUserHandlerCallback(HandleRef self, bool shouldResetGuestUser) { }
        public static void AuthManager__authUserDataMigrationHandlerCallback(HandleRef self, int option) { }

        public static void AuthManager__signIn(HandleRef self, int providerId, AuthManager.WrapperAuthManagerCallbackDelegate callback, IntPtr context)
        {
            if ((AuthProvider)providerId != AuthProvider.AuthProviderGuest)
            {
                WithError((int)CredentialsProviderError.CredentialsProviderAuthAdapterUnavailableError, "no account of this provider on this machine",
                    error => callback(false, error, context));
                return;
            }
            if (auth.provider != AuthProvider.AuthProviderGuest)
            {
                auth.provider = AuthProvider.AuthProviderGuest;
                auth.userKey = "guest-" + Guid.NewGuid().ToString("N");
                NewToken();
                CredentialsChanged();
            }
            callback(true, IntPtr.Zero, context);
        }

        public static void AuthManager__refresh(HandleRef self, AuthManager.WrapperAuthManagerCallbackDelegate callback, IntPtr context)
        {
            if (auth.provider == AuthProvider.AuthProviderNone)
            {
                WithError((int)AuthManager.AuthManagerError.AuthManagerNotAuthorizedError, "not signed in", error => callback(false, error, context));
                return;
            }
            NewToken();
            callback(true, IntPtr.Zero, context);
        }

        private static void NewToken()
        {
            auth.accessToken = Guid.NewGuid().ToString("N");
            auth.createdTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            auth.expireTime = auth.createdTime + 24 * 60 * 60;
        }

        public static void AuthManager__getCookieStringForWeb(HandleRef self, AuthManager.WrapperGetCookieStringCallbackDelegate callback, IntPtr context)
        {
            WithString(string.Empty, cookie => callback(true, cookie, IntPtr.Zero, context));
        }

        public static void AuthManager__showKoreanTerms(HandleRef self, string webCookie, AuthManager.WrapperAuthKoreanTermsCallbackDelegate callback, IntPtr context)
        {
            callback(context);
        }

        public static void AuthManager__setupKoreanTerms(HandleRef self, string webCookie, AuthManager.WrapperAuthKoreanTermsCallbackDelegate callback, IntPtr context)
        {
            callback(context);
        }

        // ---- BillingProductInfo
        public static IntPtr new_BillingProductInfo__SWIG_0() { return NativeObjects.Ptr(new ProductRecord()); }
        public static IntPtr new_BillingProductInfo__SWIG_1(HandleRef rhs) { return NativeObjects.Ptr(Product(rhs).Copy()); }
        public static void delete_BillingProductInfo(HandleRef self) { NativeObjects.Delete(self.Handle); }

        public static IntPtr BillingProductInfo_CopyData(HandleRef self, HandleRef rhs)
        {
            ProductRecord to = Product(self), from = Product(rhs);
            to.productId = from.productId; to.currency = from.currency; to.price = from.price;
            to.displayPrice = from.displayPrice; to.storeLocation = from.storeLocation;
            return self.Handle;
        }

        private static ProductRecord Product(HandleRef handle) { return NativeObjects.Get<ProductRecord>(handle) ?? new ProductRecord(); }

        public static string BillingProductInfo_getProductId(HandleRef self) { return Product(self).productId; }
        public static void BillingProductInfo_setProductId(HandleRef self, string value) { Product(self).productId = value; }
        public static string BillingProductInfo_getCurrency(HandleRef self) { return Product(self).currency; }
        public static void BillingProductInfo_setCurrency(HandleRef self, string value) { Product(self).currency = value; }
        public static string BillingProductInfo_getPrice(HandleRef self) { return Product(self).price; }
        public static void BillingProductInfo_setPrice(HandleRef self, string value) { Product(self).price = value; }
        public static string BillingProductInfo_getDisplayPrice(HandleRef self) { return Product(self).displayPrice; }
        public static void BillingProductInfo_setDisplayPrice(HandleRef self, string value) { Product(self).displayPrice = value; }
        public static string BillingProductInfo_getStoreLocation(HandleRef self) { return Product(self).storeLocation; }
        public static void BillingProductInfo_setStoreLocation(HandleRef self, string value) { Product(self).storeLocation = value; }

        // ---- BillingProductInfoList
        public static IntPtr new_BillingProductInfoList__SWIG_0() { return NativeObjects.Ptr(new ProductListRecord()); }
        public static void delete_BillingProductInfoList(HandleRef self) { NativeObjects.Delete(self.Handle); }

        public static IntPtr new_BillingProductInfoList__SWIG_1(HandleRef rhs)
        {
            ProductListRecord copy = new ProductListRecord();
            copy.products.AddRange(ProductList(rhs).products.ConvertAll(p => p.Copy()));
            return NativeObjects.Ptr(copy);
        }

        public static IntPtr BillingProductInfoList_CopyData(HandleRef self, HandleRef rhs)
        {
            ProductListRecord to = ProductList(self);
            to.products.Clear();
            to.products.AddRange(ProductList(rhs).products.ConvertAll(p => p.Copy()));
            return self.Handle;
        }

        private static ProductListRecord ProductList(HandleRef handle) { return NativeObjects.Get<ProductListRecord>(handle) ?? new ProductListRecord(); }

        public static IntPtr BillingProductInfoList_productList(HandleRef self) { return NativeObjects.Ptr(ProductList(self).products); }
        public static IntPtr BillingProductInfoList_getProductList(HandleRef self) { return NativeObjects.Ptr(ProductList(self).products); }

        public static void BillingProductInfoList_setProductList(HandleRef self, HandleRef value)
        {
            List<ProductRecord> products = NativeObjects.Get<List<ProductRecord>>(value);
            ProductList(self).products = products == null ? new List<ProductRecord>() : products.ConvertAll(p => p.Copy());
        }
    }
}
