/*
 * Exposes asynchronous profile, friend-list, friend-key and message-sending requests for one auth
 * provider, and forwards each one to a native library through a handle kept in this object. Every
 * public request follows the same path: it takes a fresh integer id under a lock, stores the
 * caller's delegate (and an optional thread dispatcher) under that id in a static registry, and
 * passes the id to native code as an opaque context pointer. When native code calls the static
 * wrapper back with that context, the id finds the stored delegate, which is then run directly or
 * queued through the dispatcher, and the entry is removed. Profile requests use the registry on
 * ProfileGraphInterface, friend requests use the one on GameFriendsGraphInterface, and message
 * sending uses this class's own static fields, so ids from the three registries are counted
 * separately.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Trident {
/// <summary>
/// Wraps a native object reached through swigCPtr; the base class gets an upcast pointer to the
/// same object, so both levels call into the same native instance.
/// </summary>
public class LineProviderGraphInterface : GraphProvider {
	/// <summary>
	/// Handle for the native object passed to every native call below; HandleRef keeps this wrapper
	/// reachable for the length of each call, and a zero handle marks a disposed wrapper.
	/// </summary>
	private HandleRef swigCPtr;
	
	/// <summary>
	/// cMemoryOwn tells the base whether this wrapper owns the native memory; the raw pointer is
	/// upcast for the base, while swigCPtr keeps the pointer as given.
	/// </summary>
	internal LineProviderGraphInterface(IntPtr cPtr, bool cMemoryOwn) : base(TridentGraphPluginPINVOKE.LineProviderGraphInterface_SWIGUpcast(cPtr), cMemoryOwn) {
		swigCPtr = new HandleRef(this, cPtr);
	}

	/// <summary>
	/// Public construction passes false for ownership, so wrappers built from a bare pointer never
	/// own it.
	/// </summary>
	public LineProviderGraphInterface(IntPtr cPtr) : this(cPtr, false) {
	}

	/// <summary>
	/// A null wrapper yields a zero handle, so native code receives a null pointer instead of the
	/// call failing in managed code.
	/// </summary>
	internal static HandleRef getCPtr(LineProviderGraphInterface obj) {
		return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
	}

	/// <summary>
	/// The whole teardown runs under a lock on this instance, so two threads cannot reset the
	/// handle at the same time.
	/// </summary>
	public override void Dispose() {
	lock(this) {
	    if(swigCPtr.Handle != IntPtr.Zero) {
	      // When this wrapper owns the native memory, the flag is cleared and then the exception
	      // is thrown before the handle is reset; a second Dispose call then sees the flag false,
	      // zeroes the handle and reaches base.Dispose.
	      if (swigCMemOwn) {
	        swigCMemOwn = false;
	        throw new MethodAccessException("C++ destructor does not have public access");
	      }
	      swigCPtr = new HandleRef(null, IntPtr.Zero);
	    }
	    // Finalization is suppressed before base.Dispose runs, and base.Dispose runs even when the
	    // handle was already zero.
	    GC.SuppressFinalize(this);
	    base.Dispose();
	  }
	}
	/// <summary>
	/// Static form of the provider id that needs no instance; the instance override providerId
	/// below asks the native object instead.
	/// </summary>
	public static AuthProvider ProviderId() {
		return AuthProvider.AuthProviderLINE;
	}

	/// <summary>
	/// Signature that callers supply for sendMessage; error is null when native code reports no
	/// error.
	/// </summary>
	public delegate void SendMessageCallbackDelegate(bool isSuccess, Error error);
	/// <summary>
	/// Signature native code calls back with; errorPtr is a raw native error (zero for none) and
	/// context carries the registry id as a pointer.
	/// </summary>
	internal delegate void WrapperSendMessageCallbackDelegate(bool isSuccess, IntPtr errorPtr, IntPtr context);
	/// <summary>
	/// Next id for sendMessage requests; read and incremented only while _callbacksLock is held, so
	/// two concurrent sends never take the same id.
	/// </summary>
	private static int _callbackContextId = 0;
	/// <summary>
	/// Guards the counter and both dictionaries below; the callback wrapper takes it too, possibly
	/// on a native thread.
	/// </summary>
	private static object _callbacksLock = new object();
	/// <summary>
	/// Caller delegates waiting for a native reply, keyed by id; an entry is added before the
	/// native call starts and removed after the callback wrapper has handled it.
	/// </summary>
	private static Dictionary<int, System.Delegate> _pendingCallbacks = new Dictionary<int, System.Delegate>();
	/// <summary>
	/// Holds a dispatcher only for requests that asked for one; the absence of an entry means the
	/// callback runs on the thread that native code calls back on.
	/// </summary>
	private static Dictionary<int, IThreadDispatcher> _dispatchers = new Dictionary<int, IThreadDispatcher>();

	/// <summary>
	/// true picks ThreadDispatcherHelper.Dispatcher and false passes null, which later makes the
	/// callback run straight on the native caller's thread.
	/// </summary>
	public void getProfile(GetUserProfileCallbackDelegate callback, bool isWithProviderInfo, CacheLoadControl cachePolicy, bool dispatchCallbackOnUnityThread = true) {
		if (dispatchCallbackOnUnityThread) {
			getProfile(callback, isWithProviderInfo, cachePolicy, ThreadDispatcherHelper.Dispatcher);
		} else {
			getProfile(callback, isWithProviderInfo, cachePolicy, null);
		}
	}
	/// <summary>
	/// Registers in ProfileGraphInterface's registry rather than this class's, because the reply
	/// comes back through ProfileGraphInterface.WrapperGetUserProfileCallback, which looks the id
	/// up there.
	/// </summary>
	public void getProfile(GetUserProfileCallbackDelegate callback, bool isWithProviderInfo, CacheLoadControl cachePolicy, IThreadDispatcher dispatcher) {
		int callbackContextId;
		lock (ProfileGraphInterface._callbacksLock) {
			callbackContextId = ProfileGraphInterface._callbackContextId++;
			// Dictionary.Add throws if the id is already present, so the counter must keep ids
			// unique within this registry.
			ProfileGraphInterface._pendingCallbacks.Add(callbackContextId, callback);
			if (dispatcher != null) {
				ProfileGraphInterface._dispatchers.Add(callbackContextId, dispatcher);
			}
		}
		// The id travels to native code as a pointer-sized integer; for example id 7 becomes new
		// IntPtr(7) and is read back as 7 when the wrapper is called.
		_getProfile(ProfileGraphInterface.WrapperGetUserProfileCallback, new System.IntPtr (callbackContextId), isWithProviderInfo, cachePolicy);
	}
	/// <summary>
	/// Shorter form without the provider-info and cache-policy arguments; it ends in a native entry
	/// that takes only the callback and context.
	/// </summary>
	public void getProfile(GetUserProfileCallbackDelegate callback, bool dispatchCallbackOnUnityThread = true) {
		if (dispatchCallbackOnUnityThread) {
			getProfile(callback, ThreadDispatcherHelper.Dispatcher);
		} else {
			getProfile(callback, null);
		}
	}
	/// <summary>
	/// Same registration as the longer overload; only the native entry differs.
	/// </summary>
	public void getProfile(GetUserProfileCallbackDelegate callback, IThreadDispatcher dispatcher) {
		int callbackContextId;
		lock (ProfileGraphInterface._callbacksLock) {
			callbackContextId = ProfileGraphInterface._callbackContextId++;
			ProfileGraphInterface._pendingCallbacks.Add(callbackContextId, callback);
			if (dispatcher != null) {
				ProfileGraphInterface._dispatchers.Add(callbackContextId, dispatcher);
			}
		}
		_getProfile(ProfileGraphInterface.WrapperGetUserProfileCallback, new System.IntPtr (callbackContextId));
	}
	/// <summary>
	/// Loads profiles for the given friend user keys; the list is passed to native code as a native
	/// handle.
	/// </summary>
	public void getGameFriends(StringList userKeyListOfFriends, GetUserProfilesCallbackDelegate callback, bool isWithProviderInfo, CacheLoadControl cachePolicy, bool dispatchCallbackOnUnityThread = true) {
		if (dispatchCallbackOnUnityThread) {
			getGameFriends(userKeyListOfFriends, callback, isWithProviderInfo, cachePolicy, ThreadDispatcherHelper.Dispatcher);
		} else {
			getGameFriends(userKeyListOfFriends, callback, isWithProviderInfo, cachePolicy, null);
		}
	}
	/// <summary>
	/// Friend requests register in GameFriendsGraphInterface's registry, because its
	/// WrapperGetUserProfilesCallback is the one native code calls back.
	/// </summary>
	public void getGameFriends(StringList userKeyListOfFriends, GetUserProfilesCallbackDelegate callback, bool isWithProviderInfo, CacheLoadControl cachePolicy, IThreadDispatcher dispatcher) {
		int callbackContextId;
		lock (GameFriendsGraphInterface._callbacksLock) {
			callbackContextId = GameFriendsGraphInterface._callbackContextId++;
			GameFriendsGraphInterface._pendingCallbacks.Add(callbackContextId, callback);
			if (dispatcher != null) {
				GameFriendsGraphInterface._dispatchers.Add(callbackContextId, dispatcher);
			}
		}
		// The list-taking private helpers check for a pending native exception after the call and
		// rethrow it here, after the callback has already been registered.
		_getGameFriends(userKeyListOfFriends, GameFriendsGraphInterface.WrapperGetUserProfilesCallback, new System.IntPtr (callbackContextId), isWithProviderInfo, cachePolicy);
	}
	/// <summary>
	/// Omits isWithProviderInfo and cachePolicy; the three-argument native entry is used instead.
	/// </summary>
	public void getGameFriends(StringList userKeyListOfFriends, GetUserProfilesCallbackDelegate callback, bool dispatchCallbackOnUnityThread = true) {
		if (dispatchCallbackOnUnityThread) {
			getGameFriends(userKeyListOfFriends, callback, ThreadDispatcherHelper.Dispatcher);
		} else {
			getGameFriends(userKeyListOfFriends, callback, null);
		}
	}
	/// <summary>
	/// Same registration as the longer list overload, ending in the native entry that takes no
	/// provider-info or cache arguments.
	/// </summary>
	public void getGameFriends(StringList userKeyListOfFriends, GetUserProfilesCallbackDelegate callback, IThreadDispatcher dispatcher) {
		int callbackContextId;
		lock (GameFriendsGraphInterface._callbacksLock) {
			callbackContextId = GameFriendsGraphInterface._callbackContextId++;
			GameFriendsGraphInterface._pendingCallbacks.Add(callbackContextId, callback);
			if (dispatcher != null) {
				GameFriendsGraphInterface._dispatchers.Add(callbackContextId, dispatcher);
			}
		}
		_getGameFriends(userKeyListOfFriends, GameFriendsGraphInterface.WrapperGetUserProfilesCallback, new System.IntPtr (callbackContextId));
	}
	/// <summary>
	/// Paged friend request: offset and limit are forwarded as-is to native code, which receives
	/// every argument this overload is given.
	/// </summary>
	public void getGameFriends(GetPagingUserProfilesCallbackDelegate callback, int offset, int limit, bool isWithProviderInfo, CacheLoadControl cachePolicy, bool dispatchCallbackOnUnityThread = true) {
		if (dispatchCallbackOnUnityThread) {
			getGameFriends(callback, offset, limit, isWithProviderInfo, cachePolicy, ThreadDispatcherHelper.Dispatcher);
		} else {
			getGameFriends(callback, offset, limit, isWithProviderInfo, cachePolicy, null);
		}
	}
	/// <summary>
	/// Replies come through WrapperGetPagingUserProfilesCallback on GameFriendsGraphInterface, so
	/// the delegate is stored in that class's registry.
	/// </summary>
	public void getGameFriends(GetPagingUserProfilesCallbackDelegate callback, int offset, int limit, bool isWithProviderInfo, CacheLoadControl cachePolicy, IThreadDispatcher dispatcher) {
		int callbackContextId;
		lock (GameFriendsGraphInterface._callbacksLock) {
			callbackContextId = GameFriendsGraphInterface._callbackContextId++;
			GameFriendsGraphInterface._pendingCallbacks.Add(callbackContextId, callback);
			if (dispatcher != null) {
				GameFriendsGraphInterface._dispatchers.Add(callbackContextId, dispatcher);
			}
		}
		_getGameFriends(GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallback, new System.IntPtr (callbackContextId), offset, limit, isWithProviderInfo, cachePolicy);
	}
	/// <summary>
	/// Drops isWithProviderInfo and cachePolicy; each shorter overload below maps to a native entry
	/// with matching fewer arguments.
	/// </summary>
	public void getGameFriends(GetPagingUserProfilesCallbackDelegate callback, int offset, int limit, bool dispatchCallbackOnUnityThread = true) {
		if (dispatchCallbackOnUnityThread) {
			getGameFriends(callback, offset, limit, ThreadDispatcherHelper.Dispatcher);
		} else {
			getGameFriends(callback, offset, limit, null);
		}
	}
	/// <summary>
	/// Forwards offset and limit only.
	/// </summary>
	public void getGameFriends(GetPagingUserProfilesCallbackDelegate callback, int offset, int limit, IThreadDispatcher dispatcher) {
		int callbackContextId;
		lock (GameFriendsGraphInterface._callbacksLock) {
			callbackContextId = GameFriendsGraphInterface._callbackContextId++;
			GameFriendsGraphInterface._pendingCallbacks.Add(callbackContextId, callback);
			if (dispatcher != null) {
				GameFriendsGraphInterface._dispatchers.Add(callbackContextId, dispatcher);
			}
		}
		_getGameFriends(GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallback, new System.IntPtr (callbackContextId), offset, limit);
	}
	/// <summary>
	/// Only an offset is given; no limit is sent to native code.
	/// </summary>
	public void getGameFriends(GetPagingUserProfilesCallbackDelegate callback, int offset, bool dispatchCallbackOnUnityThread = true) {
		if (dispatchCallbackOnUnityThread) {
			getGameFriends(callback, offset, ThreadDispatcherHelper.Dispatcher);
		} else {
			getGameFriends(callback, offset, null);
		}
	}
	/// <summary>
	/// Forwards offset only to the offset-only native entry.
	/// </summary>
	public void getGameFriends(GetPagingUserProfilesCallbackDelegate callback, int offset, IThreadDispatcher dispatcher) {
		int callbackContextId;
		lock (GameFriendsGraphInterface._callbacksLock) {
			callbackContextId = GameFriendsGraphInterface._callbackContextId++;
			GameFriendsGraphInterface._pendingCallbacks.Add(callbackContextId, callback);
			if (dispatcher != null) {
				GameFriendsGraphInterface._dispatchers.Add(callbackContextId, dispatcher);
			}
		}
		_getGameFriends(GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallback, new System.IntPtr (callbackContextId), offset);
	}
	/// <summary>
	/// No paging arguments at all; native code receives just the callback and context.
	/// </summary>
	public void getGameFriends(GetPagingUserProfilesCallbackDelegate callback, bool dispatchCallbackOnUnityThread = true) {
		if (dispatchCallbackOnUnityThread) {
			getGameFriends(callback, ThreadDispatcherHelper.Dispatcher);
		} else {
			getGameFriends(callback, null);
		}
	}
	/// <summary>
	/// Registers and calls the native entry that takes only callback and context.
	/// </summary>
	public void getGameFriends(GetPagingUserProfilesCallbackDelegate callback, IThreadDispatcher dispatcher) {
		int callbackContextId;
		lock (GameFriendsGraphInterface._callbacksLock) {
			callbackContextId = GameFriendsGraphInterface._callbackContextId++;
			GameFriendsGraphInterface._pendingCallbacks.Add(callbackContextId, callback);
			if (dispatcher != null) {
				GameFriendsGraphInterface._dispatchers.Add(callbackContextId, dispatcher);
			}
		}
		_getGameFriends(GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallback, new System.IntPtr (callbackContextId));
	}
	/// <summary>
	/// Non-game friends share the paged profile delegate, the paged wrapper and the
	/// GameFriendsGraphInterface registry with the paged friend requests above.
	/// </summary>
	public void getNonGameFriends(GetPagingUserProfilesCallbackDelegate callback, int offset, int limit, CacheLoadControl cachePolicy, bool dispatchCallbackOnUnityThread = true) {
		if (dispatchCallbackOnUnityThread) {
			getNonGameFriends(callback, offset, limit, cachePolicy, ThreadDispatcherHelper.Dispatcher);
		} else {
			getNonGameFriends(callback, offset, limit, cachePolicy, null);
		}
	}
	/// <summary>
	/// Same id registration as the friend calls, so ids for both request kinds come from one
	/// counter.
	/// </summary>
	public void getNonGameFriends(GetPagingUserProfilesCallbackDelegate callback, int offset, int limit, CacheLoadControl cachePolicy, IThreadDispatcher dispatcher) {
		int callbackContextId;
		lock (GameFriendsGraphInterface._callbacksLock) {
			callbackContextId = GameFriendsGraphInterface._callbackContextId++;
			GameFriendsGraphInterface._pendingCallbacks.Add(callbackContextId, callback);
			if (dispatcher != null) {
				GameFriendsGraphInterface._dispatchers.Add(callbackContextId, dispatcher);
			}
		}
		_getNonGameFriends(GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallback, new System.IntPtr (callbackContextId), offset, limit, cachePolicy);
	}
	/// <summary>
	/// Drops cachePolicy; offset and limit are still forwarded.
	/// </summary>
	public void getNonGameFriends(GetPagingUserProfilesCallbackDelegate callback, int offset, int limit, bool dispatchCallbackOnUnityThread = true) {
		if (dispatchCallbackOnUnityThread) {
			getNonGameFriends(callback, offset, limit, ThreadDispatcherHelper.Dispatcher);
		} else {
			getNonGameFriends(callback, offset, limit, null);
		}
	}
	/// <summary>
	/// Forwards offset and limit to the two-argument native entry.
	/// </summary>
	public void getNonGameFriends(GetPagingUserProfilesCallbackDelegate callback, int offset, int limit, IThreadDispatcher dispatcher) {
		int callbackContextId;
		lock (GameFriendsGraphInterface._callbacksLock) {
			callbackContextId = GameFriendsGraphInterface._callbackContextId++;
			GameFriendsGraphInterface._pendingCallbacks.Add(callbackContextId, callback);
			if (dispatcher != null) {
				GameFriendsGraphInterface._dispatchers.Add(callbackContextId, dispatcher);
			}
		}
		_getNonGameFriends(GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallback, new System.IntPtr (callbackContextId), offset, limit);
	}
	/// <summary>
	/// Offset only; no limit is sent.
	/// </summary>
	public void getNonGameFriends(GetPagingUserProfilesCallbackDelegate callback, int offset, bool dispatchCallbackOnUnityThread = true) {
		if (dispatchCallbackOnUnityThread) {
			getNonGameFriends(callback, offset, ThreadDispatcherHelper.Dispatcher);
		} else {
			getNonGameFriends(callback, offset, null);
		}
	}
	/// <summary>
	/// Calls the offset-only native entry.
	/// </summary>
	public void getNonGameFriends(GetPagingUserProfilesCallbackDelegate callback, int offset, IThreadDispatcher dispatcher) {
		int callbackContextId;
		lock (GameFriendsGraphInterface._callbacksLock) {
			callbackContextId = GameFriendsGraphInterface._callbackContextId++;
			GameFriendsGraphInterface._pendingCallbacks.Add(callbackContextId, callback);
			if (dispatcher != null) {
				GameFriendsGraphInterface._dispatchers.Add(callbackContextId, dispatcher);
			}
		}
		_getNonGameFriends(GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallback, new System.IntPtr (callbackContextId), offset);
	}
	/// <summary>
	/// Neither offset nor limit is sent.
	/// </summary>
	public void getNonGameFriends(GetPagingUserProfilesCallbackDelegate callback, bool dispatchCallbackOnUnityThread = true) {
		if (dispatchCallbackOnUnityThread) {
			getNonGameFriends(callback, ThreadDispatcherHelper.Dispatcher);
		} else {
			getNonGameFriends(callback, null);
		}
	}
	/// <summary>
	/// Calls the native entry that takes only callback and context.
	/// </summary>
	public void getNonGameFriends(GetPagingUserProfilesCallbackDelegate callback, IThreadDispatcher dispatcher) {
		int callbackContextId;
		lock (GameFriendsGraphInterface._callbacksLock) {
			callbackContextId = GameFriendsGraphInterface._callbackContextId++;
			GameFriendsGraphInterface._pendingCallbacks.Add(callbackContextId, callback);
			if (dispatcher != null) {
				GameFriendsGraphInterface._dispatchers.Add(callbackContextId, dispatcher);
			}
		}
		_getNonGameFriends(GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallback, new System.IntPtr (callbackContextId));
	}
	/// <summary>
	/// Paged request for friend user keys instead of full profiles; replies arrive through
	/// WrapperGetPagingUserKeysCallback.
	/// </summary>
	public void getGameFriendUserKeys(GetPagingUserKeysCallbackDelegate callback, int offset, int limit, CacheLoadControl cachePolicy, bool dispatchCallbackOnUnityThread = true) {
		if (dispatchCallbackOnUnityThread) {
			getGameFriendUserKeys(callback, offset, limit, cachePolicy, ThreadDispatcherHelper.Dispatcher);
		} else {
			getGameFriendUserKeys(callback, offset, limit, cachePolicy, null);
		}
	}
	/// <summary>
	/// Stored in GameFriendsGraphInterface's registry, where the key callback wrapper looks the id
	/// up.
	/// </summary>
	public void getGameFriendUserKeys(GetPagingUserKeysCallbackDelegate callback, int offset, int limit, CacheLoadControl cachePolicy, IThreadDispatcher dispatcher) {
		int callbackContextId;
		lock (GameFriendsGraphInterface._callbacksLock) {
			callbackContextId = GameFriendsGraphInterface._callbackContextId++;
			GameFriendsGraphInterface._pendingCallbacks.Add(callbackContextId, callback);
			if (dispatcher != null) {
				GameFriendsGraphInterface._dispatchers.Add(callbackContextId, dispatcher);
			}
		}
		_getGameFriendUserKeys(GameFriendsGraphInterface.WrapperGetPagingUserKeysCallback, new System.IntPtr (callbackContextId), offset, limit, cachePolicy);
	}
	/// <summary>
	/// Drops cachePolicy and keeps offset and limit.
	/// </summary>
	public void getGameFriendUserKeys(GetPagingUserKeysCallbackDelegate callback, int offset, int limit, bool dispatchCallbackOnUnityThread = true) {
		if (dispatchCallbackOnUnityThread) {
			getGameFriendUserKeys(callback, offset, limit, ThreadDispatcherHelper.Dispatcher);
		} else {
			getGameFriendUserKeys(callback, offset, limit, null);
		}
	}
	/// <summary>
	/// Forwards offset and limit only.
	/// </summary>
	public void getGameFriendUserKeys(GetPagingUserKeysCallbackDelegate callback, int offset, int limit, IThreadDispatcher dispatcher) {
		int callbackContextId;
		lock (GameFriendsGraphInterface._callbacksLock) {
			callbackContextId = GameFriendsGraphInterface._callbackContextId++;
			GameFriendsGraphInterface._pendingCallbacks.Add(callbackContextId, callback);
			if (dispatcher != null) {
				GameFriendsGraphInterface._dispatchers.Add(callbackContextId, dispatcher);
			}
		}
		_getGameFriendUserKeys(GameFriendsGraphInterface.WrapperGetPagingUserKeysCallback, new System.IntPtr (callbackContextId), offset, limit);
	}
	/// <summary>
	/// Offset only; no limit is sent.
	/// </summary>
	public void getGameFriendUserKeys(GetPagingUserKeysCallbackDelegate callback, int offset, bool dispatchCallbackOnUnityThread = true) {
		if (dispatchCallbackOnUnityThread) {
			getGameFriendUserKeys(callback, offset, ThreadDispatcherHelper.Dispatcher);
		} else {
			getGameFriendUserKeys(callback, offset, null);
		}
	}
	/// <summary>
	/// Calls the offset-only native entry.
	/// </summary>
	public void getGameFriendUserKeys(GetPagingUserKeysCallbackDelegate callback, int offset, IThreadDispatcher dispatcher) {
		int callbackContextId;
		lock (GameFriendsGraphInterface._callbacksLock) {
			callbackContextId = GameFriendsGraphInterface._callbackContextId++;
			GameFriendsGraphInterface._pendingCallbacks.Add(callbackContextId, callback);
			if (dispatcher != null) {
				GameFriendsGraphInterface._dispatchers.Add(callbackContextId, dispatcher);
			}
		}
		_getGameFriendUserKeys(GameFriendsGraphInterface.WrapperGetPagingUserKeysCallback, new System.IntPtr (callbackContextId), offset);
	}
	/// <summary>
	/// No paging arguments are sent.
	/// </summary>
	public void getGameFriendUserKeys(GetPagingUserKeysCallbackDelegate callback, bool dispatchCallbackOnUnityThread = true) {
		if (dispatchCallbackOnUnityThread) {
			getGameFriendUserKeys(callback, ThreadDispatcherHelper.Dispatcher);
		} else {
			getGameFriendUserKeys(callback, null);
		}
	}
	/// <summary>
	/// Calls the native entry that takes only callback and context.
	/// </summary>
	public void getGameFriendUserKeys(GetPagingUserKeysCallbackDelegate callback, IThreadDispatcher dispatcher) {
		int callbackContextId;
		lock (GameFriendsGraphInterface._callbacksLock) {
			callbackContextId = GameFriendsGraphInterface._callbackContextId++;
			GameFriendsGraphInterface._pendingCallbacks.Add(callbackContextId, callback);
			if (dispatcher != null) {
				GameFriendsGraphInterface._dispatchers.Add(callbackContextId, dispatcher);
			}
		}
		_getGameFriendUserKeys(GameFriendsGraphInterface.WrapperGetPagingUserKeysCallback, new System.IntPtr (callbackContextId));
	}
	/// <summary>
	/// Sends a message body as a JSON string to the receivers in providerKeyListOfReceivers; the
	/// reply is a success flag plus an optional Error.
	/// </summary>
	public void sendMessage(int graphEventType, StringList providerKeyListOfReceivers, string messageContentJson, LineProviderGraphInterface.SendMessageCallbackDelegate callback, int toChannel, string messageEventType, bool dispatchCallbackOnUnityThread = true) {
		if (dispatchCallbackOnUnityThread) {
			sendMessage(graphEventType, providerKeyListOfReceivers, messageContentJson, callback, toChannel, messageEventType, ThreadDispatcherHelper.Dispatcher);
		} else {
			sendMessage(graphEventType, providerKeyListOfReceivers, messageContentJson, callback, toChannel, messageEventType, null);
		}
	}
	/// <summary>
	/// Unlike the other requests, sendMessage uses this class's own counter, lock and dictionaries,
	/// which WrapperSendMessageCallback below reads.
	/// </summary>
	public void sendMessage(int graphEventType, StringList providerKeyListOfReceivers, string messageContentJson, LineProviderGraphInterface.SendMessageCallbackDelegate callback, int toChannel, string messageEventType, IThreadDispatcher dispatcher) {
		int callbackContextId;
		lock (_callbacksLock) {
			callbackContextId = _callbackContextId++;
			_pendingCallbacks.Add(callbackContextId, callback);
			if (dispatcher != null) {
				_dispatchers.Add(callbackContextId, dispatcher);
			}
		}
		// The static WrapperSendMessageCallback is handed to native code instead of the caller's
		// delegate; the context id leads back to that delegate.
		_sendMessage(graphEventType, providerKeyListOfReceivers, messageContentJson, WrapperSendMessageCallback, new System.IntPtr (callbackContextId), toChannel, messageEventType);
	}
	/// <summary>
	/// Omits messageEventType; the native entry without it is used.
	/// </summary>
	public void sendMessage(int graphEventType, StringList providerKeyListOfReceivers, string messageContentJson, LineProviderGraphInterface.SendMessageCallbackDelegate callback, int toChannel, bool dispatchCallbackOnUnityThread = true) {
		if (dispatchCallbackOnUnityThread) {
			sendMessage(graphEventType, providerKeyListOfReceivers, messageContentJson, callback, toChannel, ThreadDispatcherHelper.Dispatcher);
		} else {
			sendMessage(graphEventType, providerKeyListOfReceivers, messageContentJson, callback, toChannel, null);
		}
	}
	/// <summary>
	/// Registers the delegate, then calls the native entry that takes toChannel but no event type.
	/// </summary>
	public void sendMessage(int graphEventType, StringList providerKeyListOfReceivers, string messageContentJson, LineProviderGraphInterface.SendMessageCallbackDelegate callback, int toChannel, IThreadDispatcher dispatcher) {
		int callbackContextId;
		lock (_callbacksLock) {
			callbackContextId = _callbackContextId++;
			_pendingCallbacks.Add(callbackContextId, callback);
			if (dispatcher != null) {
				_dispatchers.Add(callbackContextId, dispatcher);
			}
		}
		_sendMessage(graphEventType, providerKeyListOfReceivers, messageContentJson, WrapperSendMessageCallback, new System.IntPtr (callbackContextId), toChannel);
	}
	/// <summary>
	/// Omits both toChannel and messageEventType.
	/// </summary>
	public void sendMessage(int graphEventType, StringList providerKeyListOfReceivers, string messageContentJson, LineProviderGraphInterface.SendMessageCallbackDelegate callback, bool dispatchCallbackOnUnityThread = true) {
		if (dispatchCallbackOnUnityThread) {
			sendMessage(graphEventType, providerKeyListOfReceivers, messageContentJson, callback, ThreadDispatcherHelper.Dispatcher);
		} else {
			sendMessage(graphEventType, providerKeyListOfReceivers, messageContentJson, callback, null);
		}
	}
	/// <summary>
	/// Registers the delegate, then calls the native entry with neither toChannel nor event type.
	/// </summary>
	public void sendMessage(int graphEventType, StringList providerKeyListOfReceivers, string messageContentJson, LineProviderGraphInterface.SendMessageCallbackDelegate callback, IThreadDispatcher dispatcher) {
		int callbackContextId;
		lock (_callbacksLock) {
			callbackContextId = _callbackContextId++;
			_pendingCallbacks.Add(callbackContextId, callback);
			if (dispatcher != null) {
				_dispatchers.Add(callbackContextId, dispatcher);
			}
		}
		_sendMessage(graphEventType, providerKeyListOfReceivers, messageContentJson, WrapperSendMessageCallback, new System.IntPtr (callbackContextId));
	}
	/// <summary>
	/// Marks the method as callable from native code under ahead-of-time compilation; it is static
	/// because native code holds no reference to a wrapper instance, only the context id.
	/// </summary>
	[AOT.MonoPInvokeCallback(typeof(WrapperSendMessageCallbackDelegate))]
	private static void WrapperSendMessageCallback(bool isSuccess, IntPtr errorPtr, IntPtr context) {
// A zero errorPtr means no error and gives null; otherwise an Error is built on the native pointer
// with ownership false.
Error error = ((errorPtr == System.IntPtr.Zero) ? null : new Error(errorPtr, false));
		// Recovers the id that sendMessage stored in the context pointer.
		var callbackContextId = context.ToInt32();
		bool isPending;
		System.Delegate pendingCallback;
		IThreadDispatcher pendingDispatcher;
		// The lookup only reads the dictionaries under the lock; removal waits until the callback
		// has run or been queued.
		lock (_callbacksLock) {
			isPending = _pendingCallbacks.TryGetValue(callbackContextId, out pendingCallback);
			_dispatchers.TryGetValue(callbackContextId, out pendingDispatcher);
		}
		// An id with no pending entry is ignored, so nothing is invoked.
		if (isPending) {
			IThreadDispatcher dispatcher = null;
			// The stored value is a Delegate, so it is cast back to the sendMessage delegate type
			// before it is called.
			var callback = pendingCallback as SendMessageCallbackDelegate;
	try {
	        
			// When a dispatcher was registered, the call is queued on it instead of running on the
			// native caller's thread.
			if(pendingDispatcher != null) {
				dispatcher = pendingDispatcher;
				// A second Error is built from the first before queueing, so the lambda captures
				// that one and not the wrapper built on errorPtr.
				error = error == null ? null : new Error(error);
				// The lambda captures callback, isSuccess and error, so it does not need the
				// registry entry that the finally block removes, possibly before it runs.
				dispatcher.Dispatch(() => { callback(isSuccess, error); });
			}
			else {
				// With no dispatcher the caller's delegate runs right here, on the thread native
				// code used.
				callback(isSuccess, error);
			}
        } catch(System.Exception ex) {
            // Any exception from the callback, or from queueing it, is only logged and goes no
            // further, so none reaches the native caller.
            UnityEngine.Debug.Log(ex.Message);
        } finally {
			// Runs whether or not the callback threw, so each handled id leaves the registry once.
			lock (_callbacksLock) {
			_pendingCallbacks.Remove(callbackContextId);
			// dispatcher is set only in the dispatched branch, so the dispatcher entry is removed
			// only when one was found and used.
			if (dispatcher != null) {
				_dispatchers.Remove(callbackContextId);
			}
			}
		}
		}
	}
	/// <summary>
	/// Reads the provider id from the native object and casts the returned integer to AuthProvider.
	/// </summary>
	public override AuthProvider providerId() {
AuthProvider ret = (AuthProvider)TridentGraphPluginPINVOKE.LineProviderGraphInterface_providerId(swigCPtr);
		return ret;
	}

	/// <summary>
	/// Each private helper passes its arguments through to one native entry; CacheLoadControl
	/// travels as its integer value.
	/// </summary>
	private void _getProfile(ProfileGraphInterface.WrapperGetUserProfileCallbackDelegate callback, System.IntPtr context, bool isWithProviderInfo, CacheLoadControl cachePolicy) {
		TridentGraphPluginPINVOKE.LineProviderGraphInterface__getProfile__SWIG_0(swigCPtr, callback, context, isWithProviderInfo, (int)cachePolicy);
	}

	private void _getProfile(ProfileGraphInterface.WrapperGetUserProfileCallbackDelegate callback, System.IntPtr context, bool isWithProviderInfo) {
		TridentGraphPluginPINVOKE.LineProviderGraphInterface__getProfile__SWIG_1(swigCPtr, callback, context, isWithProviderInfo);
	}

	private void _getProfile(ProfileGraphInterface.WrapperGetUserProfileCallbackDelegate callback, System.IntPtr context) {
		TridentGraphPluginPINVOKE.LineProviderGraphInterface__getProfile__SWIG_2(swigCPtr, callback, context);
	}

	/// <summary>
	/// The friend list goes to native code as its native handle; a null list yields a zero handle
	/// through StringList.getCPtr.
	/// </summary>
	private void _getGameFriends(StringList userKeyListOfFriends, GraphService.WrapperGetUserProfilesCallbackDelegate callback, System.IntPtr context, bool isWithProviderInfo, CacheLoadControl cachePolicy) {
		TridentGraphPluginPINVOKE.LineProviderGraphInterface__getGameFriends__SWIG_0(swigCPtr, StringList.getCPtr(userKeyListOfFriends), callback, context, isWithProviderInfo, (int)cachePolicy);
		// Errors raised on the native side are recorded and then thrown here as a managed
		// exception once the call returns.
		if (TridentGraphPluginPINVOKE.SWIGPendingException.Pending) throw TridentGraphPluginPINVOKE.SWIGPendingException.Retrieve();
	}

	private void _getGameFriends(StringList userKeyListOfFriends, GraphService.WrapperGetUserProfilesCallbackDelegate callback, System.IntPtr context, bool isWithProviderInfo) {
		TridentGraphPluginPINVOKE.LineProviderGraphInterface__getGameFriends__SWIG_1(swigCPtr, StringList.getCPtr(userKeyListOfFriends), callback, context, isWithProviderInfo);
		if (TridentGraphPluginPINVOKE.SWIGPendingException.Pending) throw TridentGraphPluginPINVOKE.SWIGPendingException.Retrieve();
	}

	private void _getGameFriends(StringList userKeyListOfFriends, GraphService.WrapperGetUserProfilesCallbackDelegate callback, System.IntPtr context) {
		TridentGraphPluginPINVOKE.LineProviderGraphInterface__getGameFriends__SWIG_2(swigCPtr, StringList.getCPtr(userKeyListOfFriends), callback, context);
		if (TridentGraphPluginPINVOKE.SWIGPendingException.Pending) throw TridentGraphPluginPINVOKE.SWIGPendingException.Retrieve();
	}

	/// <summary>
	/// The paged helpers do not check for a pending native exception after the call.
	/// </summary>
	private void _getGameFriends(GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallbackDelegate callback, System.IntPtr context, int offset, int limit, bool isWithProviderInfo, CacheLoadControl cachePolicy) {
		TridentGraphPluginPINVOKE.LineProviderGraphInterface__getGameFriends__SWIG_3(swigCPtr, callback, context, offset, limit, isWithProviderInfo, (int)cachePolicy);
	}

	private void _getGameFriends(GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallbackDelegate callback, System.IntPtr context, int offset, int limit, bool isWithProviderInfo) {
		TridentGraphPluginPINVOKE.LineProviderGraphInterface__getGameFriends__SWIG_4(swigCPtr, callback, context, offset, limit, isWithProviderInfo);
	}

	private void _getGameFriends(GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallbackDelegate callback, System.IntPtr context, int offset, int limit) {
		TridentGraphPluginPINVOKE.LineProviderGraphInterface__getGameFriends__SWIG_5(swigCPtr, callback, context, offset, limit);
	}

	private void _getGameFriends(GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallbackDelegate callback, System.IntPtr context, int offset) {
		TridentGraphPluginPINVOKE.LineProviderGraphInterface__getGameFriends__SWIG_6(swigCPtr, callback, context, offset);
	}

	private void _getGameFriends(GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallbackDelegate callback, System.IntPtr context) {
		TridentGraphPluginPINVOKE.LineProviderGraphInterface__getGameFriends__SWIG_7(swigCPtr, callback, context);
	}

	/// <summary>
	/// Non-game friend helpers take offset, limit and cache policy in that order, with trailing
	/// arguments dropped in the shorter forms.
	/// </summary>
	private void _getNonGameFriends(GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallbackDelegate callback, System.IntPtr context, int offset, int limit, CacheLoadControl cachePolicy) {
		TridentGraphPluginPINVOKE.LineProviderGraphInterface__getNonGameFriends__SWIG_0(swigCPtr, callback, context, offset, limit, (int)cachePolicy);
	}

	private void _getNonGameFriends(GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallbackDelegate callback, System.IntPtr context, int offset, int limit) {
		TridentGraphPluginPINVOKE.LineProviderGraphInterface__getNonGameFriends__SWIG_1(swigCPtr, callback, context, offset, limit);
	}

	private void _getNonGameFriends(GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallbackDelegate callback, System.IntPtr context, int offset) {
		TridentGraphPluginPINVOKE.LineProviderGraphInterface__getNonGameFriends__SWIG_2(swigCPtr, callback, context, offset);
	}

	private void _getNonGameFriends(GameFriendsGraphInterface.WrapperGetPagingUserProfilesCallbackDelegate callback, System.IntPtr context) {
		TridentGraphPluginPINVOKE.LineProviderGraphInterface__getNonGameFriends__SWIG_3(swigCPtr, callback, context);
	}

	/// <summary>
	/// Key helpers follow the same argument order as the non-game friend helpers.
	/// </summary>
	private void _getGameFriendUserKeys(GameFriendsGraphInterface.WrapperGetPagingUserKeysCallbackDelegate callback, System.IntPtr context, int offset, int limit, CacheLoadControl cachePolicy) {
		TridentGraphPluginPINVOKE.LineProviderGraphInterface__getGameFriendUserKeys__SWIG_0(swigCPtr, callback, context, offset, limit, (int)cachePolicy);
	}

	private void _getGameFriendUserKeys(GameFriendsGraphInterface.WrapperGetPagingUserKeysCallbackDelegate callback, System.IntPtr context, int offset, int limit) {
		TridentGraphPluginPINVOKE.LineProviderGraphInterface__getGameFriendUserKeys__SWIG_1(swigCPtr, callback, context, offset, limit);
	}

	private void _getGameFriendUserKeys(GameFriendsGraphInterface.WrapperGetPagingUserKeysCallbackDelegate callback, System.IntPtr context, int offset) {
		TridentGraphPluginPINVOKE.LineProviderGraphInterface__getGameFriendUserKeys__SWIG_2(swigCPtr, callback, context, offset);
	}

	private void _getGameFriendUserKeys(GameFriendsGraphInterface.WrapperGetPagingUserKeysCallbackDelegate callback, System.IntPtr context) {
		TridentGraphPluginPINVOKE.LineProviderGraphInterface__getGameFriendUserKeys__SWIG_3(swigCPtr, callback, context);
	}

	/// <summary>
	/// messageContentJson and messageEventType go to native code as strings, with the receiver list
	/// as a native handle.
	/// </summary>
	private void _sendMessage(int graphEventType, StringList providerKeyListOfReceivers, string messageContentJson, WrapperSendMessageCallbackDelegate callback, System.IntPtr context, int toChannel, string messageEventType) {
		TridentGraphPluginPINVOKE.LineProviderGraphInterface__sendMessage__SWIG_0(swigCPtr, graphEventType, StringList.getCPtr(providerKeyListOfReceivers), messageContentJson, callback, context, toChannel, messageEventType);
		// A pending native exception is thrown here after the call returns, while the id
		// registered by sendMessage stays in the registry.
		if (TridentGraphPluginPINVOKE.SWIGPendingException.Pending) throw TridentGraphPluginPINVOKE.SWIGPendingException.Retrieve();
	}

	private void _sendMessage(int graphEventType, StringList providerKeyListOfReceivers, string messageContentJson, WrapperSendMessageCallbackDelegate callback, System.IntPtr context, int toChannel) {
		TridentGraphPluginPINVOKE.LineProviderGraphInterface__sendMessage__SWIG_1(swigCPtr, graphEventType, StringList.getCPtr(providerKeyListOfReceivers), messageContentJson, callback, context, toChannel);
		if (TridentGraphPluginPINVOKE.SWIGPendingException.Pending) throw TridentGraphPluginPINVOKE.SWIGPendingException.Retrieve();
	}

	/// <summary>
	/// The shortest send form passes no channel and no event type to native code.
	/// </summary>
	private void _sendMessage(int graphEventType, StringList providerKeyListOfReceivers, string messageContentJson, WrapperSendMessageCallbackDelegate callback, System.IntPtr context) {
		TridentGraphPluginPINVOKE.LineProviderGraphInterface__sendMessage__SWIG_2(swigCPtr, graphEventType, StringList.getCPtr(providerKeyListOfReceivers), messageContentJson, callback, context);
		if (TridentGraphPluginPINVOKE.SWIGPendingException.Pending) throw TridentGraphPluginPINVOKE.SWIGPendingException.Retrieve();
	}

}

}
