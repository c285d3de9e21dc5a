/*
 * Wraps a native profile graph object and fetches a user profile asynchronously for a caller's
 * callback. A public getProfile call stores the callback, and optionally a thread dispatcher,
 * under a new integer token in static tables guarded by _callbacksLock. It then passes the token
 * as the native context pointer through a private _getProfile overload. When native code calls
 * WrapperGetUserProfileCallback, it looks up the token, wraps the returned pointers as UserProfile
 * and Error, and runs the callback either directly or through the dispatcher. It then removes the
 * token's callback entry, and its dispatcher entry when one was found.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Trident
{
public class ProfileGraphInterface : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  private static ProfileGraphInterface.WrapperGetUserProfileCallbackDelegate swigDelegateGetProfile0 = null;

  private static ProfileGraphInterface.WrapperGetUserProfileCallbackDelegate swigDelegateGetProfile1 = null;

  internal ProfileGraphInterface(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ProfileGraphInterface obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          throw new System.MethodAccessException("C++ destructor does not have public access");
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Next token to hand out; read and incremented only under _callbacksLock.
  /// </summary>
  internal static int _callbackContextId = 0;

  internal static readonly object _callbacksLock = new object();

  /// <summary>
  /// Callbacks waiting for a native reply, keyed by token; an entry is removed once its reply is
  /// handled.
  /// </summary>
  internal static readonly Dictionary<int, Delegate> _pendingCallbacks = new Dictionary<int, Delegate>();

  /// <summary>
  /// Dispatchers for tokens whose callback must run through a dispatcher; tokens registered without
  /// one have no entry.
  /// </summary>
  internal static readonly Dictionary<int, IThreadDispatcher> _dispatchers = new Dictionary<int, IThreadDispatcher>();

  /// <summary>
  /// True registers ThreadDispatcherHelper.Dispatcher; false registers none, so the callback runs
  /// directly inside the native reply.
  /// </summary>
  public void getProfile(GetUserProfileCallbackDelegate callback, bool isWithProviderInfo, CacheLoadControl cachePolicy, bool dispatchCallbackOnUnityThread = true) {
    if (dispatchCallbackOnUnityThread) {
      getProfile(callback, isWithProviderInfo, cachePolicy, ThreadDispatcherHelper.Dispatcher);
    }
    else {
      getProfile(callback, isWithProviderInfo, cachePolicy, null);
    }
  }

  public void getProfile(GetUserProfileCallbackDelegate callback, bool isWithProviderInfo, CacheLoadControl cachePolicy, IThreadDispatcher dispatcher) {
    int token;
    // Token and entries are created under the lock so concurrent requests never share a token; for
    // example, with the counter at 7, this call takes token 7.
    lock (_callbacksLock) {
      token = (_callbackContextId++);
      _pendingCallbacks.Add(token, callback);
      if (dispatcher != null) {
        _dispatchers.Add(token, dispatcher);
      }
    }
    _getProfile(WrapperGetUserProfileCallback, new System.IntPtr(token), isWithProviderInfo, cachePolicy);
  }

  public void getProfile(GetUserProfileCallbackDelegate callback, bool dispatchCallbackOnUnityThread = true) {
    if (dispatchCallbackOnUnityThread) {
      getProfile(callback, ThreadDispatcherHelper.Dispatcher);
    }
    else {
      getProfile(callback, null);
    }
  }

  public void getProfile(GetUserProfileCallbackDelegate callback, IThreadDispatcher dispatcher) {
    int token;
    lock (_callbacksLock) {
      token = (_callbackContextId++);
      _pendingCallbacks.Add(token, callback);
      if (dispatcher != null) {
        _dispatchers.Add(token, dispatcher);
      }
    }
    _getProfile(WrapperGetUserProfileCallback, new System.IntPtr(token));
  }

  /// <summary>
  /// Shape native code calls back with: success and cache flags, pointers to the profile and the
  /// error (either may be zero), and the context carrying the token.
  /// </summary>
  internal delegate void WrapperGetUserProfileCallbackDelegate(bool isSuccess, bool isCache, IntPtr userProfilePtr, IntPtr errorPtr, IntPtr context);

  /// <summary>
  /// The attribute marks this static method for ahead-of-time builds as one native code may call
  /// directly.
  /// </summary>
  [AOT.MonoPInvokeCallbackAttribute(typeof(ProfileGraphInterface.WrapperGetUserProfileCallbackDelegate))]
  internal static void WrapperGetUserProfileCallback(bool isSuccess, bool isCache, IntPtr userProfilePtr, IntPtr errorPtr, IntPtr context) {
    // Zero pointers become null; other pointers get wrappers created without ownership of the
    // native objects.
    UserProfile userProfile = (userProfilePtr == IntPtr.Zero) ? null : new UserProfile(userProfilePtr, false);
    Error error = (errorPtr == IntPtr.Zero) ? null : new Error(errorPtr, false);
    int token = context.ToInt32();
    Delegate pending;
    IThreadDispatcher found;
    bool known;
    // The lock is held only for the two lookups, not while the callback runs.
    lock (_callbacksLock) {
      known = _pendingCallbacks.TryGetValue(token, out pending);
      _dispatchers.TryGetValue(token, out found);
    }
    // An unknown token, such as one already handled, is ignored and no callback is called.
    if (known) {
      IThreadDispatcher dispatcher = null;
      GetUserProfileCallbackDelegate callback = pending as GetUserProfileCallbackDelegate;
      try {
        if (found != null) {
          dispatcher = found;
          // Before queuing, new UserProfile and Error objects are built from the wrappers over the
          // native pointers, and the lambda captures these.
          userProfile = (userProfile == null) ? null : new UserProfile(userProfile);
          error = (error == null) ? null : new Error(error);
          dispatcher.Dispatch(() => {
            callback(isSuccess, isCache, userProfile, error);
          });
        }
        else {
          callback(isSuccess, isCache, userProfile, error);
        }
      }
      catch (Exception e) {
        UnityEngine.Debug.Log(e.Message);
      }
      finally {
        lock (_callbacksLock) {
          _pendingCallbacks.Remove(token);
          if (dispatcher != null) {
            _dispatchers.Remove(token);
          }
        }
      }
    }
  }

  /// <summary>
  /// CacheLoadControl is passed to native code as its int value; each overload calls its own
  /// numbered native entry point.
  /// </summary>
  private void _getProfile(ProfileGraphInterface.WrapperGetUserProfileCallbackDelegate callback, IntPtr context, bool isWithProviderInfo, CacheLoadControl cachePolicy) {
    TridentGraphPluginPINVOKE.ProfileGraphInterface__getProfile__SWIG_0(swigCPtr, callback, context, isWithProviderInfo, (int)cachePolicy);
  }

  private void _getProfile(ProfileGraphInterface.WrapperGetUserProfileCallbackDelegate callback, IntPtr context, bool isWithProviderInfo) {
    TridentGraphPluginPINVOKE.ProfileGraphInterface__getProfile__SWIG_1(swigCPtr, callback, context, isWithProviderInfo);
  }

  private void _getProfile(ProfileGraphInterface.WrapperGetUserProfileCallbackDelegate callback, IntPtr context) {
    TridentGraphPluginPINVOKE.ProfileGraphInterface__getProfile__SWIG_2(swigCPtr, callback, context);
  }
}

}
