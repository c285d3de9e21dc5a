/*
 * Wraps a native authentication manager reached through TridentPINVOKE, giving managed code
 * sign-in, refresh, sign-out, token and provider queries, web cookie retrieval and terms screens.
 * Asynchronous calls store the caller's delegate under an integer context id in static
 * dictionaries. Native code gets a static wrapper method plus that id, and the wrapper later finds
 * the id, turns native strings and errors into managed values, and invokes the delegate directly
 * or through an IThreadDispatcher. Handlers for credential changes, guest resets and data
 * migration are kept in static fields, so the latest registration from any instance replaces the
 * earlier one. Instances come from getInstance and do not own their native pointer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AOT;
using UnityEngine;

namespace Trident
{
    /// <summary>
    /// Each instance holds only a handle to the native object. All callback bookkeeping below is
    /// static and shared by every instance.
    /// </summary>
    public class AuthManager : IDisposable
    {
        /// <summary>
        /// Pairs the native pointer with this wrapper, so the wrapper stays reachable for the
        /// length of each P/Invoke call. Dispose sets it back to a zero handle.
        /// </summary>
        private HandleRef swigCPtr;
        /// <summary>
        /// Marks whether this wrapper is responsible for the native object. getInstance always
        /// passes false.
        /// </summary>
        protected bool swigCMemOwn;

        /// <summary>
        /// The public form of the credentials event. WrapperAuthManagerCredentialsChangedCallback
        /// builds it from the raw pointers and int provider id of the internal delegate below.
        /// </summary>
        public delegate void AuthManagerCredentialsChangedCallbackDelegate(bool isSignedIn, string userKey, AuthProvider providerId, string providerKey, string providerToken);
        internal delegate void WrapperAuthManagerCredentialsChangedCallbackDelegate(bool isSignedIn, IntPtr userKeyPtr, int providerId, IntPtr providerKeyPtr, IntPtr providerTokenPtr);

        /// <summary>
        /// Only one credentials listener is kept. Each setCredentialsChangedCallback call replaces
        /// it for every AuthManager instance.
        /// </summary>
        private static AuthManagerCredentialsChangedCallbackDelegate _credentialsChangedCallback;

        internal delegate void WrapperAuthResetGuestUserHandlerDelegate();
        public delegate void AuthResetGuestUserHandlerCallbackDelegate(bool shouldResetGuestUser);
        public delegate void AuthResetGuestUserHandlerDelegate(AuthResetGuestUserHandlerCallbackDelegate resetCallback);

        /// <summary>
        /// Stays null until the app registers a handler. While it is null,
        /// WrapperAuthResetGuestUserHandler does nothing.
        /// </summary>
        private static AuthResetGuestUserHandlerDelegate s_guestResetHandler = null;
        /// <summary>
        /// Given to the app's reset handler as its way to reply. It forwards the yes/no decision to
        /// native code using an empty handle rather than an instance pointer.
        /// </summary>
        private static AuthResetGuestUserHandlerCallbackDelegate s_guestResetCallback = (bool shouldResetGuestUser) =>
        {
            TridentPINVOKE.AuthManager__resetGuestUserHandlerCallback(new HandleRef(null, IntPtr.Zero), shouldResetGuestUser);
        };

        internal delegate void WrapperAuthUserDataMigrationHandlerDelegate(IntPtr userKeyPtr);
        public delegate void AuthUserDataMigrationHandlerCallbackDelegate(AuthUserDataMigrationOption option);
        public delegate void AuthUserDataMigrationHandlerDelegate(string existingUserKey, AuthUserDataMigrationHandlerCallbackDelegate callback);
        private static AuthUserDataMigrationHandlerDelegate s_authUserDataMigrationHandler = null;
        /// <summary>
        /// Reply path handed to the migration handler. The chosen option is sent to native code as
        /// its int value, again with an empty handle.
        /// </summary>
        private static AuthUserDataMigrationHandlerCallbackDelegate s_authUserDataMigrationHandlerCallback = (AuthUserDataMigrationOption option) =>
        {
            TridentPINVOKE.AuthManager__authUserDataMigrationHandlerCallback(new HandleRef(null, IntPtr.Zero), (int)option);
        };

        internal delegate void WrapperAuthManagerCallbackDelegate(bool isSuccess, IntPtr errorPtr, IntPtr context);
        public delegate void AuthManagerCallbackDelegate(bool isSuccess, Error error);

        /// <summary>
        /// Counter handed out under _callbacksLock. For example, a refresh followed by a signIn
        /// gets ids 0 and 1. The id travels to native code as an IntPtr and comes back through
        /// ToInt32.
        /// </summary>
        private static int _callbackContextId = 0;
        /// <summary>
        /// Guards both dictionaries, because the wrappers can be called on native threads while
        /// requests are being registered.
        /// </summary>
        private static object _callbacksLock = new object();
        /// <summary>
        /// Shared by every async call type. Each wrapper casts the stored entry to its own delegate
        /// type with 'as'.
        /// </summary>
        private static Dictionary<int, Delegate> _pendingCallbacks = new Dictionary<int, Delegate>();
        /// <summary>
        /// Holds an entry only for calls made with a non-null dispatcher. When there is no entry,
        /// the wrapper invokes the delegate on the thread that called it.
        /// </summary>
        private static Dictionary<int, IThreadDispatcher> _dispatchers = new Dictionary<int, IThreadDispatcher>();

        internal delegate void WrapperGetCookieStringCallbackDelegate(bool isSuccess, IntPtr cookieStringPtr, IntPtr errorPtr, IntPtr context);
        public delegate void GetCookieStringCallbackDelegate(bool isSuccess, string cookieString, Error error);

        internal delegate void WrapperAuthKoreanTermsCallbackDelegate(IntPtr context);
        public delegate void AuthKoreanTermsCallbackDelegate();

        internal AuthManager(IntPtr cPtr, bool cMemoryOwn)
        {
            swigCMemOwn = cMemoryOwn;
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(AuthManager obj)
        {
            // A null wrapper maps to a zero handle, so native calls receive a null pointer rather
            // than a NullReferenceException being raised.
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        /// <summary>
        /// When the wrapper is not the owner, this just zeroes the handle. When it is marked as
        /// owner, it clears the flag and throws MethodAccessException instead of deleting the
        /// native object.
        /// </summary>
        public virtual void Dispose()
        {
            lock (this)
            {
                if (swigCPtr.Handle != IntPtr.Zero)
                {
                    if (swigCMemOwn)
                    {
                        swigCMemOwn = false;
                        throw new MethodAccessException("C++ destructor does not have public access");
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Stores the delegate first, so it is already in place if native code fires right away.
        /// Then it registers the static wrapper, which is the only thing native code calls.
        /// </summary>
        public void setCredentialsChangedCallback(AuthManagerCredentialsChangedCallbackDelegate callback)
        {
            _credentialsChangedCallback = callback;
            _setCredentialsChangedCallback(WrapperAuthManagerCredentialsChangedCallback);
        }

        /// <summary>
        /// Static and tagged with MonoPInvokeCallback so that Unity's ahead-of-time (IL2CPP) builds
        /// can pass it to native code as a function pointer.
        /// </summary>
        [MonoPInvokeCallback(typeof(WrapperAuthManagerCredentialsChangedCallbackDelegate))]
        private static void WrapperAuthManagerCredentialsChangedCallback(bool isSignedIn, IntPtr userKeyPtr, int providerId, IntPtr providerKeyPtr, IntPtr providerTokenPtr)
        {
            // Strings are copied into managed strings now, while the native pointers are valid. A
            // zero pointer becomes null.
            string userKey = (userKeyPtr != IntPtr.Zero) ? Marshal.PtrToStringAnsi(userKeyPtr) : null;
            AuthProvider providerIdValue = (AuthProvider)providerId;
            string providerKey = (providerKeyPtr != IntPtr.Zero) ? Marshal.PtrToStringAnsi(providerKeyPtr) : null;
            string providerToken = (providerTokenPtr != IntPtr.Zero) ? Marshal.PtrToStringAnsi(providerTokenPtr) : null;

            // Always posts to the shared helper dispatcher, so the listener runs later on that
            // dispatcher's thread and never on the native caller's thread.
            ThreadDispatcherHelper.Dispatcher.Dispatch(() =>
            {
                _credentialsChangedCallback(isSignedIn, userKey, providerIdValue, providerKey, providerToken);
            });
        }

        /// <summary>
        /// Same order as setCredentialsChangedCallback: save the app handler, then register the
        /// static wrapper with native code.
        /// </summary>
        public void setAuthResetGuestUserHandler(AuthResetGuestUserHandlerDelegate resetHandler)
        {
            s_guestResetHandler = resetHandler;
            _setAuthResetGuestUserHandler(WrapperAuthResetGuestUserHandler);
        }

        [MonoPInvokeCallback(typeof(WrapperAuthResetGuestUserHandlerDelegate))]
        private static void WrapperAuthResetGuestUserHandler()
        {
            if (s_guestResetHandler != null)
            {
                ThreadDispatcherHelper.Dispatcher.Dispatch(() =>
                {
                    // The app handler receives s_guestResetCallback and reports its decision by
                    // calling it.
                    s_guestResetHandler(s_guestResetCallback);
                });
            }
        }

        /// <summary>
        /// Save the app handler first, then register the static wrapper with native code.
        /// </summary>
        public void setAuthUserDataMigrationOptionHandler(AuthUserDataMigrationHandlerDelegate handler)
        {
            s_authUserDataMigrationHandler = handler;
            _setAuthUserDataMigrationOptionHandler(WrapperAuthUserDataMigrationHandler);
        }

        [MonoPInvokeCallback(typeof(WrapperAuthUserDataMigrationHandlerDelegate))]
        private static void WrapperAuthUserDataMigrationHandler(IntPtr existingUserKeyPtr)
        {
            if (s_authUserDataMigrationHandler != null)
            {
                // The key is copied before dispatch because the native pointer is only read here,
                // not inside the deferred lambda.
                string existingUserKey = (existingUserKeyPtr != IntPtr.Zero) ? Marshal.PtrToStringAnsi(existingUserKeyPtr) : null;
                ThreadDispatcherHelper.Dispatcher.Dispatch(() =>
                {
                    s_authUserDataMigrationHandler(existingUserKey, s_authUserDataMigrationHandlerCallback);
                });
            }
        }

        /// <summary>
        /// Copies the native int list into a managed array, casting each id to AuthProvider. An
        /// empty native list gives an empty array.
        /// </summary>
        public AuthProvider[] availableProviders()
        {
            IntList providerIdList = _availableProviders();
            AuthProvider[] availableProviders = new AuthProvider[providerIdList.Count];
            for (int i = 0; i < availableProviders.Length; ++i)
            {
                availableProviders[i] = (AuthProvider)providerIdList[i];
            }
            return availableProviders;
        }

        /// <summary>
        /// Passing true uses ThreadDispatcherHelper.Dispatcher. Passing false passes null, so
        /// WrapperAuthManagerCallback invokes the delegate on whatever thread native code calls it
        /// from.
        /// </summary>
        public void refresh(AuthManagerCallbackDelegate callback, bool dispatchCallbackOnUnityThread = true)
        {
            if (dispatchCallbackOnUnityThread)
            {
                refresh(callback, ThreadDispatcherHelper.Dispatcher);
            }
            else
            {
                refresh(callback, null);
            }
        }

        /// <summary>
        /// Registers the delegate before starting the native call, so a reply that arrives at once
        /// still finds its entry.
        /// </summary>
        public void refresh(AuthManagerCallbackDelegate callback, IThreadDispatcher dispatcher)
        {
            int context;
            lock (_callbacksLock)
            {
                context = _callbackContextId++;
                _pendingCallbacks.Add(context, callback);
                if (dispatcher != null)
                {
                    _dispatchers.Add(context, dispatcher);
                }
            }
            // The context id is the only link between this request and its reply. The wrapper must
            // read it back with the same int value.
            _refresh(WrapperAuthManagerCallback, new IntPtr(context));
        }

        public void signIn(AuthProvider providerId, AuthManagerCallbackDelegate callback, bool dispatchCallbackOnUnityThread = true)
        {
            if (dispatchCallbackOnUnityThread)
            {
                signIn(providerId, callback, ThreadDispatcherHelper.Dispatcher);
            }
            else
            {
                signIn(providerId, callback, null);
            }
        }

        /// <summary>
        /// Same registration as refresh. providerId is sent to native code as its int value, and
        /// the reply goes through the same WrapperAuthManagerCallback.
        /// </summary>
        public void signIn(AuthProvider providerId, AuthManagerCallbackDelegate callback, IThreadDispatcher dispatcher)
        {
            int context;
            lock (_callbacksLock)
            {
                context = _callbackContextId++;
                _pendingCallbacks.Add(context, callback);
                if (dispatcher != null)
                {
                    _dispatchers.Add(context, dispatcher);
                }
            }
            _signIn(providerId, WrapperAuthManagerCallback, new IntPtr(context));
        }

        /// <summary>
        /// Completes both refresh and signIn. It finds the delegate and any dispatcher by context
        /// id, runs or queues the delegate, then removes the entry. An id with no entry is ignored.
        /// </summary>
        [MonoPInvokeCallback(typeof(WrapperAuthManagerCallbackDelegate))]
        private static void WrapperAuthManagerCallback(bool isSuccess, IntPtr errorPtr, IntPtr context)
        {
            // Wraps the native error pointer with ownership false. A zero pointer means no error.
            Error error = (errorPtr != IntPtr.Zero) ? new Error(errorPtr, false) : null;
            int contextId = context.ToInt32();
            Delegate pending;
            IThreadDispatcher pendingDispatcher;
            bool hasPending;
            bool hasDispatcher;
            // Only the lookups happen under the lock. User code never runs while _callbacksLock is
            // held.
            lock (_callbacksLock)
            {
                hasPending = _pendingCallbacks.TryGetValue(contextId, out pending);
                hasDispatcher = _dispatchers.TryGetValue(contextId, out pendingDispatcher);
            }
            if (hasPending)
            {
                IThreadDispatcher dispatcher = null;
                AuthManagerCallbackDelegate callback = pending as AuthManagerCallbackDelegate;
                try
                {
                    if (hasDispatcher)
                    {
                        dispatcher = pendingDispatcher;
                        // The queued lambda runs after this method returns, so it is given a new
                        // Error built from the non-owning wrapper instead of the wrapper around
                        // errorPtr.
                        error = (error == null) ? null : new Error(error);
                        dispatcher.Dispatch(() =>
                        {
                            callback(isSuccess, error);
                        });
                    }
                    else
                    {
                        callback(isSuccess, error);
                    }
                }
                catch(Exception e)
                {
                    // On the direct path, an exception from the delegate is logged here. An
                    // exception from Dispatch is also logged. Neither travels back into native
                    // code.
                    Debug.Log(e.Message);
                }
                finally
                {
                    // Removal happens right after Dispatch queues the call, since the lambda
                    // already holds the delegate. The dispatcher entry is removed only when one
                    // was used.
                    lock (_callbacksLock)
                    {
                        _pendingCallbacks.Remove(contextId);
                        if (dispatcher != null)
                        {
                            _dispatchers.Remove(contextId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same dispatcher choice as refresh. The reply arrives through
        /// WrapperGetCookieStringCallback.
        /// </summary>
        public void getCookieStringForWeb(GetCookieStringCallbackDelegate callback, bool dispatchCallbackOnUnityThread = true)
        {
            if (dispatchCallbackOnUnityThread)
            {
                getCookieStringForWeb(callback, ThreadDispatcherHelper.Dispatcher);
            }
            else
            {
                getCookieStringForWeb(callback, null);
            }
        }

        public void getCookieStringForWeb(GetCookieStringCallbackDelegate callback, IThreadDispatcher dispatcher)
        {
            int context;
            lock (_callbacksLock)
            {
                context = _callbackContextId++;
                _pendingCallbacks.Add(context, callback);
                if (dispatcher != null)
                {
                    _dispatchers.Add(context, dispatcher);
                }
            }
            _getCookieStringForWeb(WrapperGetCookieStringCallback, new IntPtr(context));
        }

        /// <summary>
        /// Same lookup, dispatch, logging and cleanup as WrapperAuthManagerCallback. The cookie is
        /// copied into a managed string (null for a zero pointer) before any dispatch.
        /// </summary>
        [MonoPInvokeCallback(typeof(WrapperGetCookieStringCallbackDelegate))]
        private static void WrapperGetCookieStringCallback(bool isSuccess, IntPtr cookieStringPtr, IntPtr errorPtr, IntPtr context)
        {
            string cookie = (cookieStringPtr != IntPtr.Zero) ? Marshal.PtrToStringAnsi(cookieStringPtr) : null;
            Error error = (errorPtr != IntPtr.Zero) ? new Error(errorPtr, false) : null;
            int contextId = context.ToInt32();
            Delegate pending;
            IThreadDispatcher pendingDispatcher;
            bool hasPending;
            bool hasDispatcher;
            lock (_callbacksLock)
            {
                hasPending = _pendingCallbacks.TryGetValue(contextId, out pending);
                hasDispatcher = _dispatchers.TryGetValue(contextId, out pendingDispatcher);
            }
            if (hasPending)
            {
                IThreadDispatcher dispatcher = null;
                GetCookieStringCallbackDelegate callback = pending as GetCookieStringCallbackDelegate;
                try
                {
                    if (hasDispatcher)
                    {
                        dispatcher = pendingDispatcher;
                        // As in WrapperAuthManagerCallback, the deferred call gets a newly built
                        // Error rather than the one wrapping errorPtr.
                        error = (error == null) ? null : new Error(error);
                        dispatcher.Dispatch(() =>
                        {
                            callback(isSuccess, cookie, error);
                        });
                    }
                    else
                    {
                        callback(isSuccess, cookie, error);
                    }
                }
                catch(Exception e)
                {
                    Debug.Log(e.Message);
                }
                finally
                {
                    lock (_callbacksLock)
                    {
                        _pendingCallbacks.Remove(contextId);
                        if (dispatcher != null)
                        {
                            _dispatchers.Remove(contextId);
                        }
                    }
                }
            }
        }

        public void showKoreanTerms(string webCookie, AuthKoreanTermsCallbackDelegate callback, bool dispatchCallbackOnUnityThread = true)
        {
            if (dispatchCallbackOnUnityThread)
            {
                showKoreanTerms(webCookie, callback, ThreadDispatcherHelper.Dispatcher);
            }
            else
            {
                showKoreanTerms(webCookie, callback, null);
            }
        }

        /// <summary>
        /// The webCookie string goes to native code as it is. If _showKoreanTerms rethrows a
        /// recorded native exception, it reaches this caller after the context entry has been
        /// added.
        /// </summary>
        public void showKoreanTerms(string webCookie, AuthKoreanTermsCallbackDelegate callback, IThreadDispatcher dispatcher)
        {
            int context;
            lock (_callbacksLock)
            {
                context = _callbackContextId++;
                _pendingCallbacks.Add(context, callback);
                if (dispatcher != null)
                {
                    _dispatchers.Add(context, dispatcher);
                }
            }
            _showKoreanTerms(webCookie, WrapperAuthKoreanTermsCallback, new IntPtr(context));
        }

        public void setupKoreanTerms(string webCookie, AuthKoreanTermsCallbackDelegate callback, bool dispatchCallbackOnUnityThread = true)
        {
            if (dispatchCallbackOnUnityThread)
            {
                setupKoreanTerms(webCookie, callback, ThreadDispatcherHelper.Dispatcher);
            }
            else
            {
                setupKoreanTerms(webCookie, callback, null);
            }
        }

        /// <summary>
        /// Uses the same registration and the same completion wrapper as showKoreanTerms. The two
        /// differ only in the native entry point.
        /// </summary>
        public void setupKoreanTerms(string webCookie, AuthKoreanTermsCallbackDelegate callback, IThreadDispatcher dispatcher)
        {
            int context;
            lock (_callbacksLock)
            {
                context = _callbackContextId++;
                _pendingCallbacks.Add(context, callback);
                if (dispatcher != null)
                {
                    _dispatchers.Add(context, dispatcher);
                }
            }
            _setupKoreanTerms(webCookie, WrapperAuthKoreanTermsCallback, new IntPtr(context));
        }

        /// <summary>
        /// Shared completion for showKoreanTerms and setupKoreanTerms. It carries no result, so
        /// nothing needs copying before dispatch, and cleanup follows the other wrappers.
        /// </summary>
        [MonoPInvokeCallback(typeof(WrapperAuthKoreanTermsCallbackDelegate))]
        private static void WrapperAuthKoreanTermsCallback(IntPtr context)
        {
            int contextId = context.ToInt32();
            Delegate pending;
            IThreadDispatcher pendingDispatcher;
            bool hasPending;
            bool hasDispatcher;
            lock (_callbacksLock)
            {
                hasPending = _pendingCallbacks.TryGetValue(contextId, out pending);
                hasDispatcher = _dispatchers.TryGetValue(contextId, out pendingDispatcher);
            }
            if (hasPending)
            {
                IThreadDispatcher dispatcher = null;
                AuthKoreanTermsCallbackDelegate callback = pending as AuthKoreanTermsCallbackDelegate;
                try
                {
                    if (hasDispatcher)
                    {
                        dispatcher = pendingDispatcher;
                        dispatcher.Dispatch(() =>
                        {
                            callback();
                        });
                    }
                    else
                    {
                        callback();
                    }
                }
                catch(Exception e)
                {
                    Debug.Log(e.Message);
                }
                finally
                {
                    lock (_callbacksLock)
                    {
                        _pendingCallbacks.Remove(contextId);
                        if (dispatcher != null)
                        {
                            _dispatchers.Remove(contextId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A block of negative codes running from -61952 down to -61958.
        /// </summary>
        public enum AuthManagerError
        {
            AuthManagerCredentialProviderNotInitializedError = -61952,
            AuthManagerIsAuthorizingError = -61953,
            AuthManagerTermsRejectedError = -61954,
            AuthManagerResetGuestUserLimitedError = -61955,
            AuthManagerResetGuestUserFailedError = -61956,
            AuthManagerTridentSDKNotInitializedError = -61957,
            AuthManagerNotAuthorizedError = -61958,
        }

	/// <summary>
	/// Each call returns a new non-owning wrapper around the pointer native code returns, or null
	/// when that pointer is zero.
	/// </summary>
	public static AuthManager getInstance() {
		IntPtr cPtr = TridentPINVOKE.AuthManager_getInstance();
		AuthManager ret = (cPtr == IntPtr.Zero) ? null : new AuthManager(cPtr, false);
		return ret;
	}

	/// <summary>
	/// This getter and those below read native state at call time. Nothing is cached on the managed
	/// side.
	/// </summary>
	public bool isAuthorized() {
		bool ret = TridentPINVOKE.AuthManager_isAuthorized(swigCPtr);
		return ret;
	}

	public bool isAuthorizing() {
		bool ret = TridentPINVOKE.AuthManager_isAuthorizing(swigCPtr);
		return ret;
	}

	public void signOut() {
		TridentPINVOKE.AuthManager_signOut(swigCPtr);
	}

	public string getUserKey() {
		string ret = TridentPINVOKE.AuthManager_getUserKey(swigCPtr);
		return ret;
	}

	public AuthProvider getProviderId() {
		AuthProvider ret = (AuthProvider)TridentPINVOKE.AuthManager_getProviderId(swigCPtr);
		return ret;
	}

	public string getProviderKey() {
		string ret = TridentPINVOKE.AuthManager_getProviderKey(swigCPtr);
		return ret;
	}

	public string getProviderToken() {
		string ret = TridentPINVOKE.AuthManager_getProviderToken(swigCPtr);
		return ret;
	}

	public string getAccessToken() {
		string ret = TridentPINVOKE.AuthManager_getAccessToken(swigCPtr);
		return ret;
	}

	public long getAccessTokenExpireTime() {
		long ret = TridentPINVOKE.AuthManager_getAccessTokenExpireTime(swigCPtr);
		return ret;
	}

	public long getAccessTokenCreatedTime() {
		long ret = TridentPINVOKE.AuthManager_getAccessTokenCreatedTime(swigCPtr);
		return ret;
	}

	public bool didApplyKoreanTerms() {
		bool ret = TridentPINVOKE.AuthManager_didApplyKoreanTerms(swigCPtr);
		return ret;
	}

  /// <summary>
  /// Instance form of the reset reply. s_guestResetCallback makes the same native call with an
  /// empty handle.
  /// </summary>
  private void _resetGuestUserHandlerCallback(bool shouldResetGuestUser) {
    TridentPINVOKE.AuthManager__resetGuestUserHandlerCallback(swigCPtr, shouldResetGuestUser);
  }

  private void _authUserDataMigrationHandlerCallback(AuthUserDataMigrationOption option) {
	TridentPINVOKE.AuthManager__authUserDataMigrationHandlerCallback(swigCPtr, (int)option);
  }

  /// <summary>
  /// The IntList is created as owner of the native list it wraps.
  /// </summary>
  private IntList _availableProviders() {
    IntList ret = new IntList(TridentPINVOKE.AuthManager__availableProviders(swigCPtr), true);
    return ret;
  }

  private void _setCredentialsChangedCallback(WrapperAuthManagerCredentialsChangedCallbackDelegate callback) {
    TridentPINVOKE.AuthManager__setCredentialsChangedCallback(swigCPtr, callback);
  }

  private void _setAuthResetGuestUserHandler(WrapperAuthResetGuestUserHandlerDelegate handler) {
    TridentPINVOKE.AuthManager__setAuthResetGuestUserHandler(swigCPtr, handler);
  }

  private void _setAuthUserDataMigrationOptionHandler(WrapperAuthUserDataMigrationHandlerDelegate handler) {
    TridentPINVOKE.AuthManager__setAuthUserDataMigrationOptionHandler(swigCPtr, handler);
  }

  private void _refresh(WrapperAuthManagerCallbackDelegate callback, IntPtr context) {
    TridentPINVOKE.AuthManager__refresh(swigCPtr, callback, context);
  }

  private void _signIn(AuthProvider providerId, WrapperAuthManagerCallbackDelegate callback, IntPtr context) {
    TridentPINVOKE.AuthManager__signIn(swigCPtr, (int)providerId, callback, context);
  }

  private void _getCookieStringForWeb(WrapperGetCookieStringCallbackDelegate callback, IntPtr context) {
    TridentPINVOKE.AuthManager__getCookieStringForWeb(swigCPtr, callback, context);
  }

  /// <summary>
  /// Native code can record an exception during this call. The exception is rethrown here in
  /// managed code.
  /// </summary>
  private void _showKoreanTerms(string webCookie, WrapperAuthKoreanTermsCallbackDelegate callback, IntPtr context) {
    TridentPINVOKE.AuthManager__showKoreanTerms(swigCPtr, webCookie, callback, context);
    if (TridentPINVOKE.SWIGPendingException.Pending) throw TridentPINVOKE.SWIGPendingException.Retrieve();
  }

  private void _setupKoreanTerms(string webCookie, WrapperAuthKoreanTermsCallbackDelegate callback, IntPtr context) {
    // Same post-call check as _showKoreanTerms.
    TridentPINVOKE.AuthManager__setupKoreanTerms(swigCPtr, webCookie, callback, context);
    if (TridentPINVOKE.SWIGPendingException.Pending) throw TridentPINVOKE.SWIGPendingException.Retrieve();
  }

}
}
