/*
 * Starts friend-graph requests in native code and hands each asynchronous result back to a managed
 * delegate. Every public overload takes a number from the shared counter `_callbackContextId` and
 * stores the user delegate, plus an optional thread dispatcher, in static dictionaries under
 * `_callbacksLock`. It then passes that number to the native call as the context pointer, together
 * with one of three static wrapper methods. When native code calls a wrapper, the wrapper uses the
 * context to find the stored delegate and wraps the raw pointers as managed objects. It then
 * invokes the delegate directly, or through the dispatcher on copied objects, and removes the
 * entries.
 */
namespace Trident {
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// GameFriendsGraphInterface handles game friend delegate.
public class GameFriendsGraphInterface : System.IDisposable {
  /// <summary>
  /// Wraps an existing native pointer; cMemoryOwn records whether this wrapper is treated as the
  /// owner of that native object when it is disposed.
  /// </summary>
  internal GameFriendsGraphInterface(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper maps to a zero handle, so native calls receive a null pointer instead of
  /// throwing in managed code.
  /// </summary>
  internal static HandleRef getCPtr(GameFriendsGraphInterface obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
  /// <summary>
  /// With no finalizer in this class, Dispose runs only when called explicitly.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // For an owning wrapper, the flag is cleared and then MethodAccessException is thrown, so
        // the handle stays set and SuppressFinalize is not reached; a non-owning wrapper just
        // drops its handle.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          throw new global::System.MethodAccessException("C++ destructor does not have public access");
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      global::System.GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Shared by every instance and every request kind; ids start at 0 and increase by one per
  /// request, e.g. the first request gets 0 (sent as new IntPtr(0)) and the next gets 1.
  /// </summary>
  internal static int _callbackContextId = 0;
  internal static object _callbacksLock = new object();
  /// <summary>
  /// Holds each user delegate from the moment its request starts until its wrapper callback
  /// finishes; only accessed under _callbacksLock.
  /// </summary>
  internal static Dictionary<int, Delegate> _pendingCallbacks = new Dictionary<int, Delegate>();
  /// <summary>
  /// Has an entry only for requests that supplied a dispatcher; a missing entry means the callback
  /// runs on the thread that calls the wrapper.
  /// </summary>
  internal static Dictionary<int, IThreadDispatcher> _dispatchers = new Dictionary<int, IThreadDispatcher>();

  ///
/// Get game friend user profile list from game service server, get by user keys from developer game server.
/// @param userKeyListOfFriends User key list need to be search
/// @param callback async callback.
/// @param isWithProviderInfo search provider key as well.
/// @param cachePolicy cachePolicy to be used
///
  public void getGameFriends(StringList userKeyListOfFriends, GetUserProfilesCallbackDelegate callback, bool isWithProviderInfo, CacheLoadControl cachePolicy, bool dispatchCallbackOnUnityThread = true)
  {
    // True selects ThreadDispatcherHelper.Dispatcher; false passes null, so the result is
    // delivered on the native caller's thread.
    if (dispatchCallbackOnUnityThread)
    {
      getGameFriends(userKeyListOfFriends, callback, isWithProviderInfo, cachePolicy, ThreadDispatcherHelper.Dispatcher);
    }
    else
    {
      getGameFriends(userKeyListOfFriends, callback, isWithProviderInfo, cachePolicy, null);
    }
  }

  /// <summary>
  /// Registration happens before the native call, so a callback that native code fires immediately
  /// still finds its entry; reversing the order would let such a result be silently dropped.
  /// </summary>
  public void getGameFriends(StringList userKeyListOfFriends, GetUserProfilesCallbackDelegate callback, bool isWithProviderInfo, CacheLoadControl cachePolicy, IThreadDispatcher dispatcher)
  {
    int currentId;

    lock (_callbacksLock)
    {
      // Post-increment hands out the current value and advances the counter inside the lock, so
      // two threads never get the same id; Dictionary.Add would throw ArgumentException if an id
      // were still pending.
      currentId = _callbackContextId++;
      _pendingCallbacks.Add(currentId, callback);
      if (dispatcher != null) {
        _dispatchers.Add(currentId, dispatcher);
      }
    }

    // Native code never sees the user delegate, only the static wrapper and the id packed into the
    // context pointer.
    this._getGameFriends(userKeyListOfFriends, WrapperGetUserProfilesCallback, new IntPtr(currentId), isWithProviderInfo, cachePolicy);
  }

  /// <summary>
  /// Same dispatcher choice as the overload above, but without provider-info or cache-policy
  /// arguments.
  /// </summary>
  public void getGameFriends(StringList userKeyListOfFriends, GetUserProfilesCallbackDelegate callback, bool dispatchCallbackOnUnityThread = true)
  {
    if (dispatchCallbackOnUnityThread)
    {
      getGameFriends(userKeyListOfFriends, callback, ThreadDispatcherHelper.Dispatcher);
    }
    else
    {
      getGameFriends(userKeyListOfFriends, callback, null);
    }
  }

  /// <summary>
  /// Identical registration to the cache-policy overload; only the native entry point differs.
  /// </summary>
  public void getGameFriends(StringList userKeyListOfFriends, GetUserProfilesCallbackDelegate callback, IThreadDispatcher dispatcher)
  {
    int currentId;

    lock (_callbacksLock)
    {
      currentId = _callbackContextId++;
      _pendingCallbacks.Add(currentId, callback);
      if (dispatcher != null) {
        _dispatchers.Add(currentId, dispatcher);
      }
    }

    this._getGameFriends(userKeyListOfFriends, WrapperGetUserProfilesCallback, new IntPtr(currentId));
  }

  /// <summary>
  /// Parameter layout of the native result callback; the last argument is the context pointer
  /// carrying the request id.
  /// </summary>
  internal delegate void WrapperGetUserProfilesCallbackDelegate(bool isSuccess, bool isCache, global::System.IntPtr userProfileListPtr, global::System.IntPtr errorPtr, global::System.IntPtr context);
  /// <summary>
  /// Static methods marked MonoPInvokeCallback can be called from native code under Unity's
  /// ahead-of-time compilation, which is why wrappers are static and look up per-request state by
  /// id.
  /// </summary>
  [AOT.MonoPInvokeCallback(typeof(WrapperGetUserProfilesCallbackDelegate))]
  internal static void WrapperGetUserProfilesCallback(bool isSuccess, bool isCache, global::System.IntPtr userProfileListPtr, global::System.IntPtr errorPtr, global::System.IntPtr context) {
    // Zero pointers become null; non-zero ones are wrapped with cMemoryOwn false, so these
    // wrappers do not delete the native objects.
    Trident.UserProfileList userProfileList = userProfileListPtr != IntPtr.Zero ? new Trident.UserProfileList(userProfileListPtr, false) : null;
    Trident.Error error = errorPtr != IntPtr.Zero ? new Trident.Error(errorPtr, false) : null;
    // Turns the context pointer back into the int id created in the request overloads.
    int contextId = context.ToInt32 ();
    Delegate pendingCallback;
    IThreadDispatcher pendingDispatcher;
    bool isPending;
    // Lookup only; the entries stay registered until the finally block below.
    lock (_callbacksLock)
    {
      isPending = _pendingCallbacks.TryGetValue(contextId, out pendingCallback);
      _dispatchers.TryGetValue(contextId, out pendingDispatcher);
    }
    // An id with no pending delegate (unknown or already handled) is ignored, and the borrowed
    // wrappers are simply dropped.
    if (isPending)
    {
      IThreadDispatcher callbackThreadDispatcher = null;
      GetUserProfilesCallbackDelegate callback = pendingCallback as GetUserProfilesCallbackDelegate;
      try
      {
        if (pendingDispatcher != null)
        {
          callbackThreadDispatcher = pendingDispatcher;
          // Before a deferred call, the borrowed objects are replaced by copies made with their
          // copy constructors, so the queued lambda holds its own objects rather than raw native
          // pointers.
          userProfileList = userProfileList == null ? null : new UserProfileList(userProfileList);
          error = error == null ? null : new Error(error);
          // The lambda captures the copies and both flags; when it runs is up to the dispatcher.
          callbackThreadDispatcher.Dispatch(() => {
            callback(isSuccess, isCache, userProfileList, error);});
        }
        else
        {
          // Without a dispatcher the delegate runs synchronously on this thread with the borrowed,
          // non-owning wrappers.
          callback(isSuccess, isCache, userProfileList, error);
        }
      }
      catch (Exception e)
      {
        UnityEngine.Debug.Log(e.Message);
      }
      finally
      {
        // Runs whether or not the callback threw, so each id is delivered at most once; a later
        // native call with the same context finds nothing.
        lock (_callbacksLock)
        {
          _pendingCallbacks.Remove (contextId);
          // callbackThreadDispatcher is set only on the dispatcher path, matching the case where
          // an entry was added to _dispatchers.
          if (callbackThreadDispatcher != null)
          {
            _dispatchers.Remove(contextId);
          }
        }
      }
    }
  }

  ///
/// Get game friend user profile list from game service server, get by offset and limit from develop game server.
/// @param callback async callback.
/// @param offset pagination offset
/// @param limit user per page
/// @param isWithProviderInfo search provider key as well.
/// @param cachePolicy policy to load cache
///
  public void getGameFriends(GetPagingUserProfilesCallbackDelegate callback, int offset, int limit, bool isWithProviderInfo, CacheLoadControl cachePolicy, bool dispatchCallbackOnUnityThread = true)
  {
    // Paged profile request; true picks ThreadDispatcherHelper.Dispatcher, false delivers on the
    // native thread.
    if (dispatchCallbackOnUnityThread)
    {
      getGameFriends(callback, offset, limit, isWithProviderInfo, cachePolicy, ThreadDispatcherHelper.Dispatcher);
    }
    else
    {
      getGameFriends(callback, offset, limit, isWithProviderInfo, cachePolicy, null);
    }
  }

  /// <summary>
  /// Same id registration as the key-list overloads, but the result arrives through
  /// WrapperGetPagingUserProfilesCallback as a GraphProfileResponse.
  /// </summary>
  public void getGameFriends(GetPagingUserProfilesCallbackDelegate callback, int offset, int limit, bool isWithProviderInfo, CacheLoadControl cachePolicy, IThreadDispatcher dispatcher)
  {
    int currentId;

    lock (_callbacksLock)
    {
      currentId = _callbackContextId++;
      _pendingCallbacks.Add(currentId, callback);
      if (dispatcher != null) {
        _dispatchers.Add(currentId, dispatcher);
      }
    }

    // offset and limit go straight to native code unchanged; no range check happens here.
    this._getGameFriends(WrapperGetPagingUserProfilesCallback, new IntPtr(currentId), offset, limit, isWithProviderInfo, cachePolicy);
  }

  /// <summary>
  /// Omits provider info and cache policy; otherwise the same dispatch choice.
  /// </summary>
  public void getGameFriends(GetPagingUserProfilesCallbackDelegate callback, int offset, int limit, bool dispatchCallbackOnUnityThread = true)
  {
    if (dispatchCallbackOnUnityThread)
    {
      getGameFriends(callback, offset, limit, ThreadDispatcherHelper.Dispatcher);
    }
    else
    {
      getGameFriends(callback, offset, limit, null);
    }
  }

  /// <summary>
  /// Registers under the lock, then calls the native overload that takes only offset and limit.
  /// </summary>
  public void getGameFriends(GetPagingUserProfilesCallbackDelegate callback, int offset, int limit, IThreadDispatcher dispatcher)
  {
    int currentId;

    lock (_callbacksLock)
    {
      currentId = _callbackContextId++;
      _pendingCallbacks.Add(currentId, callback);
      if (dispatcher != null) {
        _dispatchers.Add(currentId, dispatcher);
      }
    }

    this._getGameFriends(WrapperGetPagingUserProfilesCallback, new IntPtr(currentId), offset, limit);
  }

  /// <summary>
  /// Offset only; the dispatcher choice works as in the other overloads.
  /// </summary>
  public void getGameFriends(GetPagingUserProfilesCallbackDelegate callback, int offset, bool dispatchCallbackOnUnityThread = true)
  {
    if (dispatchCallbackOnUnityThread)
    {
      getGameFriends(callback, offset, ThreadDispatcherHelper.Dispatcher);
    }
    else
    {
      getGameFriends(callback, offset, null);
    }
  }

  /// <summary>
  /// Same registration, native call without a limit.
  /// </summary>
  public void getGameFriends(GetPagingUserProfilesCallbackDelegate callback, int offset, IThreadDispatcher dispatcher)
  {
    int currentId;

    lock (_callbacksLock)
    {
      currentId = _callbackContextId++;
      _pendingCallbacks.Add(currentId, callback);
      if (dispatcher != null) {
        _dispatchers.Add(currentId, dispatcher);
      }
    }

    this._getGameFriends(WrapperGetPagingUserProfilesCallback, new IntPtr(currentId), offset);
  }

  /// <summary>
  /// No paging arguments at all; true selects ThreadDispatcherHelper.Dispatcher.
  /// </summary>
  public void getGameFriends(GetPagingUserProfilesCallbackDelegate callback, bool dispatchCallbackOnUnityThread = true)
  {
    if (dispatchCallbackOnUnityThread)
    {
      getGameFriends(callback, ThreadDispatcherHelper.Dispatcher);
    }
    else
    {
      getGameFriends(callback, null);
    }
  }

  /// <summary>
  /// Same registration, native call with only the wrapper and context.
  /// </summary>
  public void getGameFriends(GetPagingUserProfilesCallbackDelegate callback, IThreadDispatcher dispatcher)
  {
    int currentId;

    lock (_callbacksLock)
    {
      currentId = _callbackContextId++;
      _pendingCallbacks.Add(currentId, callback);
      if (dispatcher != null) {
        _dispatchers.Add(currentId, dispatcher);
      }
    }

    this._getGameFriends(WrapperGetPagingUserProfilesCallback, new IntPtr(currentId));
  }

  /// <summary>
  /// The third pointer is a native paged profile response rather than a plain list.
  /// </summary>
  internal delegate void WrapperGetPagingUserProfilesCallbackDelegate(bool isSuccess, bool isCache, global::System.IntPtr graphProfileResponsePtr, global::System.IntPtr errorPtr, global::System.IntPtr context);
  [AOT.MonoPInvokeCallback(typeof(WrapperGetPagingUserProfilesCallbackDelegate))]
  internal static void WrapperGetPagingUserProfilesCallback(bool isSuccess, bool isCache, global::System.IntPtr graphProfileResponsePtr, global::System.IntPtr errorPtr, global::System.IntPtr context) {
    // Wrapped with cMemoryOwn false, so Dispose on this object would not delete the native
    // response.
    Trident.GraphProfileResponse graphProfileResponse = graphProfileResponsePtr != IntPtr.Zero ? new Trident.GraphProfileResponse(graphProfileResponsePtr, false) : null;
    Trident.Error error = errorPtr != IntPtr.Zero ? new Trident.Error(errorPtr, false) : null;
    int contextId = context.ToInt32 ();
    Delegate pendingCallback;
    IThreadDispatcher pendingDispatcher;
    bool isPending;
    lock (_callbacksLock)
    {
      isPending = _pendingCallbacks.TryGetValue(contextId, out pendingCallback);
      _dispatchers.TryGetValue(contextId, out pendingDispatcher);
    }
    if (isPending)
    {
      IThreadDispatcher callbackThreadDispatcher = null;
      // The stored Delegate is cast back to the paged type that was registered under this id.
      GetPagingUserProfilesCallbackDelegate callback = pendingCallback as GetPagingUserProfilesCallbackDelegate;
      try
      {
        if (pendingDispatcher != null)
        {
          callbackThreadDispatcher = pendingDispatcher;
          // The copy constructor allocates a new native response with cMemoryOwn true, so the copy
          // is deleted by its own Dispose or finalizer.
          graphProfileResponse = graphProfileResponse == null ? null : new GraphProfileResponse(graphProfileResponse);
          error = error == null ? null : new Error(error);
          callbackThreadDispatcher.Dispatch(() => {
            callback(isSuccess, isCache, graphProfileResponse, error);});
        }
        else
        {
          // Direct path: the borrowed response wrapper is passed without copying.
          callback(isSuccess, isCache, graphProfileResponse, error);
        }
      }
      catch (Exception e)
      {
        UnityEngine.Debug.Log(e.Message);
      }
      finally
      {
        lock (_callbacksLock)
        {
          // Removes the entries even if the callback threw, so the id cannot be delivered twice.
          _pendingCallbacks.Remove (contextId);
          if (callbackThreadDispatcher != null)
          {
            _dispatchers.Remove(contextId);
          }
        }
      }
    }
  }

  ///
/// Get game friend user keys list from game service server, get by offset and limit from develop game server.
/// @param callback async callback.
/// @param offset pagination offset
/// @param limit user per page
/// @param cachePolicy policy to load cache
///
  public void getGameFriendUserKeys(GetPagingUserKeysCallbackDelegate callback, int offset, int limit, CacheLoadControl cachePolicy, bool dispatchCallbackOnUnityThread = true)
  {
    // Paged key request with cache policy; true selects ThreadDispatcherHelper.Dispatcher.
    if (dispatchCallbackOnUnityThread)
    {
      getGameFriendUserKeys(callback, offset, limit, cachePolicy, ThreadDispatcherHelper.Dispatcher);
    }
    else
    {
      getGameFriendUserKeys(callback, offset, limit, cachePolicy, null);
    }
  }

  /// <summary>
  /// Registers the delegate under a fresh id, then starts the native call through
  /// WrapperGetPagingUserKeysCallback.
  /// </summary>
  public void getGameFriendUserKeys(GetPagingUserKeysCallbackDelegate callback, int offset, int limit, CacheLoadControl cachePolicy, IThreadDispatcher dispatcher)
  {
    int currentId;

    lock (_callbacksLock)
    {
      currentId = _callbackContextId++;
      _pendingCallbacks.Add(currentId, callback);
      if (dispatcher != null) {
        _dispatchers.Add(currentId, dispatcher);
      }
    }

    this._getGameFriendUserKeys(WrapperGetPagingUserKeysCallback, new IntPtr(currentId), offset, limit, cachePolicy);
  }

  /// <summary>
  /// No cache policy; same dispatcher choice.
  /// </summary>
  public void getGameFriendUserKeys(GetPagingUserKeysCallbackDelegate callback, int offset, int limit, bool dispatchCallbackOnUnityThread = true)
  {
    if (dispatchCallbackOnUnityThread)
    {
      getGameFriendUserKeys(callback, offset, limit, ThreadDispatcherHelper.Dispatcher);
    }
    else
    {
      getGameFriendUserKeys(callback, offset, limit, null);
    }
  }

  /// <summary>
  /// Registration and native call with offset and limit only.
  /// </summary>
  public void getGameFriendUserKeys(GetPagingUserKeysCallbackDelegate callback, int offset, int limit, IThreadDispatcher dispatcher)
  {
    int currentId;

    lock (_callbacksLock)
    {
      currentId = _callbackContextId++;
      _pendingCallbacks.Add(currentId, callback);
      if (dispatcher != null) {
        _dispatchers.Add(currentId, dispatcher);
      }
    }

    this._getGameFriendUserKeys(WrapperGetPagingUserKeysCallback, new IntPtr(currentId), offset, limit);
  }

  /// <summary>
  /// Offset only.
  /// </summary>
  public void getGameFriendUserKeys(GetPagingUserKeysCallbackDelegate callback, int offset, bool dispatchCallbackOnUnityThread = true)
  {
    if (dispatchCallbackOnUnityThread)
    {
      getGameFriendUserKeys(callback, offset, ThreadDispatcherHelper.Dispatcher);
    }
    else
    {
      getGameFriendUserKeys(callback, offset, null);
    }
  }

  /// <summary>
  /// Same registration, native call without a limit.
  /// </summary>
  public void getGameFriendUserKeys(GetPagingUserKeysCallbackDelegate callback, int offset, IThreadDispatcher dispatcher)
  {
    int currentId;

    lock (_callbacksLock)
    {
      currentId = _callbackContextId++;
      _pendingCallbacks.Add(currentId, callback);
      if (dispatcher != null) {
        _dispatchers.Add(currentId, dispatcher);
      }
    }

    this._getGameFriendUserKeys(WrapperGetPagingUserKeysCallback, new IntPtr(currentId), offset);
  }

  /// <summary>
  /// No paging arguments.
  /// </summary>
  public void getGameFriendUserKeys(GetPagingUserKeysCallbackDelegate callback, bool dispatchCallbackOnUnityThread = true)
  {
    if (dispatchCallbackOnUnityThread)
    {
      getGameFriendUserKeys(callback, ThreadDispatcherHelper.Dispatcher);
    }
    else
    {
      getGameFriendUserKeys(callback, null);
    }
  }

  /// <summary>
  /// Same registration, native call with only the wrapper and context.
  /// </summary>
  public void getGameFriendUserKeys(GetPagingUserKeysCallbackDelegate callback, IThreadDispatcher dispatcher)
  {
    int currentId;

    lock (_callbacksLock)
    {
      currentId = _callbackContextId++;
      _pendingCallbacks.Add(currentId, callback);
      if (dispatcher != null) {
        _dispatchers.Add(currentId, dispatcher);
      }
    }

    this._getGameFriendUserKeys(WrapperGetPagingUserKeysCallback, new IntPtr(currentId));
  }

  /// <summary>
  /// The third pointer is a native GraphKeyResponse holding user keys and paging totals.
  /// </summary>
  internal delegate void WrapperGetPagingUserKeysCallbackDelegate(bool isSuccess, bool isCache, global::System.IntPtr graphKeyResponsePtr, global::System.IntPtr errorPtr, global::System.IntPtr context);
  [AOT.MonoPInvokeCallback(typeof(WrapperGetPagingUserKeysCallbackDelegate))]
  internal static void WrapperGetPagingUserKeysCallback(bool isSuccess, bool isCache, global::System.IntPtr graphKeyResponsePtr, global::System.IntPtr errorPtr, global::System.IntPtr context) {
    // Non-owning wrapper; a zero pointer becomes null for the delegate.
    Trident.GraphKeyResponse graphKeyResponse = graphKeyResponsePtr != IntPtr.Zero ? new Trident.GraphKeyResponse(graphKeyResponsePtr, false) : null;
    Trident.Error error = errorPtr != IntPtr.Zero ? new Trident.Error(errorPtr, false) : null;
    int contextId = context.ToInt32 ();
    Delegate pendingCallback;
    IThreadDispatcher pendingDispatcher;
    bool isPending;
    lock (_callbacksLock)
    {
      isPending = _pendingCallbacks.TryGetValue(contextId, out pendingCallback);
      _dispatchers.TryGetValue(contextId, out pendingDispatcher);
    }
    if (isPending)
    {
      IThreadDispatcher callbackThreadDispatcher = null;
      GetPagingUserKeysCallbackDelegate callback = pendingCallback as GetPagingUserKeysCallbackDelegate;
      try
      {
        if (pendingDispatcher != null)
        {
          callbackThreadDispatcher = pendingDispatcher;
          // The owning copy keeps the deferred callback's data independent of the borrowed
          // pointer.
          graphKeyResponse = graphKeyResponse == null ? null : new GraphKeyResponse(graphKeyResponse);
          error = error == null ? null : new Error(error);
          callbackThreadDispatcher.Dispatch(() => {
            callback(isSuccess, isCache, graphKeyResponse, error);});
        }
        else
        {
          // Direct path with the borrowed wrapper.
          callback(isSuccess, isCache, graphKeyResponse, error);
        }
      }
      catch (Exception e)
      {
        UnityEngine.Debug.Log(e.Message);
      }
      finally
      {
        lock (_callbacksLock)
        {
          // Cleanup runs on both success and exception.
          _pendingCallbacks.Remove (contextId);
          if (callbackThreadDispatcher != null)
          {
            _dispatchers.Remove(contextId);
          }
        }
      }
    }
  }

  /// <summary>
  /// Converts the managed list to its native handle and the enum to int, then rethrows any
  /// exception the native side recorded during the call.
  /// </summary>
  private void _getGameFriends(Trident.StringList userKeyListOfFriends, Trident.GraphService.WrapperGetUserProfilesCallbackDelegate callback, global::System.IntPtr context, bool isWithProviderInfo, Trident.CacheLoadControl cachePolicy)
      {
        TridentGraphPluginPINVOKE.GameFriendsGraphInterface__getGameFriends__SWIG_0(swigCPtr, Trident.StringList.getCPtr(userKeyListOfFriends), callback, context, isWithProviderInfo, (int)cachePolicy);
        if (TridentGraphPluginPINVOKE.SWIGPendingException.Pending) throw TridentGraphPluginPINVOKE.SWIGPendingException.Retrieve();
      }


  /// <summary>
  /// Variant without a cache policy; pending native exceptions are rethrown the same way.
  /// </summary>
  private void _getGameFriends(Trident.StringList userKeyListOfFriends, Trident.GraphService.WrapperGetUserProfilesCallbackDelegate callback, global::System.IntPtr context, bool isWithProviderInfo)
      {
        TridentGraphPluginPINVOKE.GameFriendsGraphInterface__getGameFriends__SWIG_1(swigCPtr, Trident.StringList.getCPtr(userKeyListOfFriends), callback, context, isWithProviderInfo);
        if (TridentGraphPluginPINVOKE.SWIGPendingException.Pending) throw TridentGraphPluginPINVOKE.SWIGPendingException.Retrieve();
      }


  /// <summary>
  /// Variant with only the key list, wrapper and context.
  /// </summary>
  private void _getGameFriends(Trident.StringList userKeyListOfFriends, Trident.GraphService.WrapperGetUserProfilesCallbackDelegate callback, global::System.IntPtr context)
      {
        TridentGraphPluginPINVOKE.GameFriendsGraphInterface__getGameFriends__SWIG_2(swigCPtr, Trident.StringList.getCPtr(userKeyListOfFriends), callback, context);
        if (TridentGraphPluginPINVOKE.SWIGPendingException.Pending) throw TridentGraphPluginPINVOKE.SWIGPendingException.Retrieve();
      }


  /// <summary>
  /// Forwards the paged profile request; the cache policy enum is passed as its int value.
  /// </summary>
  private void _getGameFriends(Trident.GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallbackDelegate callback, global::System.IntPtr context, int offset, int limit, bool isWithProviderInfo, Trident.CacheLoadControl cachePolicy)
      {
        TridentGraphPluginPINVOKE.GameFriendsGraphInterface__getGameFriends__SWIG_3(swigCPtr, callback, context, offset, limit, isWithProviderInfo, (int)cachePolicy);
      }


  private void _getGameFriends(Trident.GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallbackDelegate callback, global::System.IntPtr context, int offset, int limit, bool isWithProviderInfo)
      {
        TridentGraphPluginPINVOKE.GameFriendsGraphInterface__getGameFriends__SWIG_4(swigCPtr, callback, context, offset, limit, isWithProviderInfo);
      }


  private void _getGameFriends(Trident.GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallbackDelegate callback, global::System.IntPtr context, int offset, int limit)
      {
        TridentGraphPluginPINVOKE.GameFriendsGraphInterface__getGameFriends__SWIG_5(swigCPtr, callback, context, offset, limit);
      }


  private void _getGameFriends(Trident.GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallbackDelegate callback, global::System.IntPtr context, int offset)
      {
        TridentGraphPluginPINVOKE.GameFriendsGraphInterface__getGameFriends__SWIG_6(swigCPtr, callback, context, offset);
      }


  private void _getGameFriends(Trident.GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallbackDelegate callback, global::System.IntPtr context)
      {
        TridentGraphPluginPINVOKE.GameFriendsGraphInterface__getGameFriends__SWIG_7(swigCPtr, callback, context);
      }


  /// <summary>
  /// Forwards the paged key request with the cache policy cast to int.
  /// </summary>
  private void _getGameFriendUserKeys(Trident.GameFriendsGraphInterface.WrapperGetPagingUserKeysCallbackDelegate callback, global::System.IntPtr context, int offset, int limit, Trident.CacheLoadControl cachePolicy)
      {
        TridentGraphPluginPINVOKE.GameFriendsGraphInterface__getGameFriendUserKeys__SWIG_0(swigCPtr, callback, context, offset, limit, (int)cachePolicy);
      }


  private void _getGameFriendUserKeys(Trident.GameFriendsGraphInterface.WrapperGetPagingUserKeysCallbackDelegate callback, global::System.IntPtr context, int offset, int limit)
      {
        TridentGraphPluginPINVOKE.GameFriendsGraphInterface__getGameFriendUserKeys__SWIG_1(swigCPtr, callback, context, offset, limit);
      }


  private void _getGameFriendUserKeys(Trident.GameFriendsGraphInterface.WrapperGetPagingUserKeysCallbackDelegate callback, global::System.IntPtr context, int offset)
      {
        TridentGraphPluginPINVOKE.GameFriendsGraphInterface__getGameFriendUserKeys__SWIG_2(swigCPtr, callback, context, offset);
      }


  private void _getGameFriendUserKeys(Trident.GameFriendsGraphInterface.WrapperGetPagingUserKeysCallbackDelegate callback, global::System.IntPtr context)
      {
        TridentGraphPluginPINVOKE.GameFriendsGraphInterface__getGameFriendUserKeys__SWIG_3(swigCPtr, callback, context);
      }


  private static GraphService.WrapperGetUserProfilesCallbackDelegate userProfilesCallbackRef0;

  private static GraphService.WrapperGetUserProfilesCallbackDelegate userProfilesCallbackRef1;

  private static GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallbackDelegate pagingUserProfilesCallbackRef0;

  private static GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallbackDelegate pagingUserProfilesCallbackRef1;

  private static GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallbackDelegate pagingUserProfilesCallbackRef2;

  private static GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallbackDelegate pagingUserProfilesCallbackRef3;

  private static GameFriendsGraphInterface.WrapperGetPagingUserKeysCallbackDelegate pagingUserKeysCallbackRef0;

  private static GameFriendsGraphInterface.WrapperGetPagingUserKeysCallbackDelegate pagingUserKeysCallbackRef1;

  private static GameFriendsGraphInterface.WrapperGetPagingUserKeysCallbackDelegate pagingUserKeysCallbackRef2;

  private static GameFriendsGraphInterface.WrapperGetPagingUserKeysCallbackDelegate pagingUserKeysCallbackRef3;

  /// <summary>
  /// HandleRef keeps this wrapper reachable for the duration of each native call that receives it.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True only when this wrapper is treated as the owner of the native object.
  /// </summary>
  protected bool swigCMemOwn;
}

}
