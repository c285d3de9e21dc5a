/*
 * Wraps a native non-game-friends graph object held through a HandleRef and runs paged
 * friend-profile queries whose results arrive later through a callback. Each public
 * getNonGameFriends overload either turns a bool flag into a dispatcher choice or, given a
 * dispatcher, registers the caller's callback under a new integer token. It then passes that token
 * as the native context pointer to a private _getNonGameFriends overload, which calls the matching
 * native entry point. The token tables, counter, lock and callback wrapper all belong to
 * GameFriendsGraphInterface, so tokens are unique across both classes and
 * GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallback resolves the replies.
 */
using System;
using System.Runtime.InteropServices;

namespace Trident
{
public class NonGameFriendsGraphInterface : IDisposable {
  /// <summary>
  /// Native pointer passed to every interop call; a zero handle marks the wrapper as released by
  /// Dispose.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when the wrapper was created as owner of the native object; Dispose checks it before
  /// releasing the handle.
  /// </summary>
  protected bool swigCMemOwn;

  internal NonGameFriendsGraphInterface(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(NonGameFriendsGraphInterface obj) {
    // A null wrapper maps to a zero handle, so interop calls get a null native pointer instead of
    // failing here.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs under a lock on the instance. If the handle is set and the wrapper owns the object, it
  /// clears the ownership flag and throws MethodAccessException, leaving the handle in place;
  /// otherwise it zeroes the handle, so later calls pass a zero pointer to native code.
  /// </summary>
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
  /// True registers ThreadDispatcherHelper.Dispatcher for the call; false registers no dispatcher
  /// for this token.
  /// </summary>
  public void getNonGameFriends(GetPagingUserProfilesCallbackDelegate callback, int offset, int limit, CacheLoadControl cachePolicy, bool dispatchCallbackOnUnityThread = true) {
    if (dispatchCallbackOnUnityThread) {
      getNonGameFriends(callback, offset, limit, cachePolicy, ThreadDispatcherHelper.Dispatcher);
    }
    else {
      getNonGameFriends(callback, offset, limit, cachePolicy, null);
    }
  }

  public void getNonGameFriends(GetPagingUserProfilesCallbackDelegate callback, int offset, int limit, CacheLoadControl cachePolicy, IThreadDispatcher dispatcher) {
    // Reading and incrementing the counter and both inserts happen under the shared lock, so
    // concurrent requests never share a token; Dictionary.Add throws if a token is already
    // present. The dispatcher is stored only when non-null. Example: with the counter at 4, this
    // call takes token 4 and leaves the counter at 5.
    int token;
    lock (GameFriendsGraphInterface._callbacksLock) {
      token = (GameFriendsGraphInterface._callbackContextId++);
      GameFriendsGraphInterface._pendingCallbacks.Add(token, callback);
      if (dispatcher != null) {
        GameFriendsGraphInterface._dispatchers.Add(token, dispatcher);
      }
    }
    // The token travels to native code as the opaque context value (token 4 becomes pointer value
    // 4), with the static wrapper method as the native callback.
    _getNonGameFriends(GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallback, new System.IntPtr(token), offset, limit, cachePolicy);
  }

  /// <summary>
  /// Same dispatcher choice as above, for the native call that takes no cache policy.
  /// </summary>
  public void getNonGameFriends(GetPagingUserProfilesCallbackDelegate callback, int offset, int limit, bool dispatchCallbackOnUnityThread = true) {
    if (dispatchCallbackOnUnityThread) {
      getNonGameFriends(callback, offset, limit, ThreadDispatcherHelper.Dispatcher);
    }
    else {
      getNonGameFriends(callback, offset, limit, null);
    }
  }

  /// <summary>
  /// Registers the token exactly as the cache-policy overload does, then passes only offset and
  /// limit on.
  /// </summary>
  public void getNonGameFriends(GetPagingUserProfilesCallbackDelegate callback, int offset, int limit, IThreadDispatcher dispatcher) {
    int token;
    lock (GameFriendsGraphInterface._callbacksLock) {
      token = (GameFriendsGraphInterface._callbackContextId++);
      GameFriendsGraphInterface._pendingCallbacks.Add(token, callback);
      if (dispatcher != null) {
        GameFriendsGraphInterface._dispatchers.Add(token, dispatcher);
      }
    }
    _getNonGameFriends(GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallback, new System.IntPtr(token), offset, limit);
  }

  /// <summary>
  /// Dispatcher choice for the query that gives only an offset.
  /// </summary>
  public void getNonGameFriends(GetPagingUserProfilesCallbackDelegate callback, int offset, bool dispatchCallbackOnUnityThread = true) {
    if (dispatchCallbackOnUnityThread) {
      getNonGameFriends(callback, offset, ThreadDispatcherHelper.Dispatcher);
    }
    else {
      getNonGameFriends(callback, offset, null);
    }
  }

  /// <summary>
  /// Same token registration, with only the offset passed to native code.
  /// </summary>
  public void getNonGameFriends(GetPagingUserProfilesCallbackDelegate callback, int offset, IThreadDispatcher dispatcher) {
    int token;
    lock (GameFriendsGraphInterface._callbacksLock) {
      token = (GameFriendsGraphInterface._callbackContextId++);
      GameFriendsGraphInterface._pendingCallbacks.Add(token, callback);
      if (dispatcher != null) {
        GameFriendsGraphInterface._dispatchers.Add(token, dispatcher);
      }
    }
    _getNonGameFriends(GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallback, new System.IntPtr(token), offset);
  }

  /// <summary>
  /// Dispatcher choice for the query with no paging arguments.
  /// </summary>
  public void getNonGameFriends(GetPagingUserProfilesCallbackDelegate callback, bool dispatchCallbackOnUnityThread = true) {
    if (dispatchCallbackOnUnityThread) {
      getNonGameFriends(callback, ThreadDispatcherHelper.Dispatcher);
    }
    else {
      getNonGameFriends(callback, null);
    }
  }

  /// <summary>
  /// Same token registration, with no paging arguments passed to native code.
  /// </summary>
  public void getNonGameFriends(GetPagingUserProfilesCallbackDelegate callback, IThreadDispatcher dispatcher) {
    int token;
    lock (GameFriendsGraphInterface._callbacksLock) {
      token = (GameFriendsGraphInterface._callbackContextId++);
      GameFriendsGraphInterface._pendingCallbacks.Add(token, callback);
      if (dispatcher != null) {
        GameFriendsGraphInterface._dispatchers.Add(token, dispatcher);
      }
    }
    _getNonGameFriends(GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallback, new System.IntPtr(token));
  }

  
  private static GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallbackDelegate swigDelegateGetNonGameFriends0 = null;

  /// <summary>
  /// Each private overload calls its own numbered native entry point, chosen by argument count;
  /// CacheLoadControl is passed as its int value.
  /// </summary>
  private void _getNonGameFriends(GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallbackDelegate callback, IntPtr context, int offset, int limit, CacheLoadControl cachePolicy) {
    TridentGraphPluginPINVOKE.NonGameFriendsGraphInterface__getNonGameFriends__SWIG_0(swigCPtr, callback, context, offset, limit, (int)cachePolicy);
  }


  
  private static GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallbackDelegate swigDelegateGetNonGameFriends1 = null;

  private void _getNonGameFriends(GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallbackDelegate callback, IntPtr context, int offset, int limit) {
    TridentGraphPluginPINVOKE.NonGameFriendsGraphInterface__getNonGameFriends__SWIG_1(swigCPtr, callback, context, offset, limit);
  }


  
  private static GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallbackDelegate swigDelegateGetNonGameFriends2 = null;

  private void _getNonGameFriends(GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallbackDelegate callback, IntPtr context, int offset) {
    TridentGraphPluginPINVOKE.NonGameFriendsGraphInterface__getNonGameFriends__SWIG_2(swigCPtr, callback, context, offset);
  }


  
  private static GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallbackDelegate swigDelegateGetNonGameFriends3 = null;

  private void _getNonGameFriends(GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallbackDelegate callback, IntPtr context) {
    TridentGraphPluginPINVOKE.NonGameFriendsGraphInterface__getNonGameFriends__SWIG_3(swigCPtr, callback, context);
  }

}

}
