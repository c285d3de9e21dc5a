/*
 * Exposes the native graph service to C#: it wraps graph provider and typed graph interface
 * pointers, reads native constants, and runs user-profile requests asynchronously. Each
 * getUserProfiles call stores the caller's delegate, and an optional thread dispatcher, in static
 * tables under a fresh integer id. It passes that id to native code as the context pointer, with
 * the static WrapperGetUserProfilesCallback as the callback. When native code calls back, the
 * wrapper looks the id up, runs or dispatches the delegate, then removes the entry, so each id is
 * served once.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Trident {
	using UnityEngine;
	using Trident;
	public class GraphService : Service {
		/// <summary>
		/// The base class gets the pointer converted by GraphService_SWIGUpcast, while this class
		/// keeps the unconverted pointer in its own swigCPtr.
		/// </summary>
		internal GraphService(IntPtr cPtr, bool cMemoryOwn) : base(TridentGraphPluginPINVOKE.GraphService_SWIGUpcast(cPtr), cMemoryOwn) {
			swigCPtr = new HandleRef(this, cPtr);
		}

		public GraphService(IntPtr cPtr) : this(cPtr, false) {
		}

		internal static HandleRef getCPtr(GraphService obj) {
			return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
		}

		/// <summary>
		/// The four codes are consecutive, descending by one from -62464.
		/// </summary>
		public enum GraphServiceErrors {
			InvalidCredentialError = -62464,
			InvalidParameterError = -62465,
			UserCanceledError = -62466,
			ProviderPluginError = -62467
		}
		
		public static string moduleVersion { get { return _moduleVersion(); } }

		public static ServiceType serviceType() {
			return ServiceType.ServiceGraph;
		}

		/// <summary>
		/// This field hides the base class's handle, so native calls made in this class pass the
		/// GraphService pointer, not the upcast one.
		/// </summary>
		private HandleRef swigCPtr;

		/// <summary>
		/// Clears this class's handle first, then disposes the base; if the throw on an owned
		/// pointer happens, base.Dispose is not reached.
		/// </summary>
		public override void Dispose() {
			lock(this) {
				if(swigCPtr.Handle != IntPtr.Zero) {
					if (swigCMemOwn) {
						swigCMemOwn = false;
						throw new MethodAccessException("C++ destructor does not have public access");
					}
					swigCPtr = new HandleRef(null, IntPtr.Zero);
				}
				GC.SuppressFinalize(this);
				base.Dispose();
			}
		}


     /// <summary>
     /// Returns null whenever no branch matches or a check fails; every failure in the provider
     /// branch is only logged through Debug.Log.
     /// </summary>
     public T getGraphInterface<T> () where T : class
    {
        T ret = null;
        System.Type type = typeof(T);

        // T must be GraphProvider or derive from it, have a public static parameterless ProviderId
        // method, and have a constructor taking an IntPtr for CreateInstance to succeed.
        if (typeof(GraphProvider).IsAssignableFrom(type))
        {
            // We allow GraphProviders to act as both GraphProviders and as 
            // typed GraphInterfaces.
            IntPtr handle = TridentGraphPluginPINVOKE.GraphService_getCurrentGraphProvider(swigCPtr);
            if (handle != IntPtr.Zero)
            {
                // A temporary non-owning wrapper, used only to read the provider id of the current
                // native provider.
                var currentProvider = new GraphProvider(handle, false);
                var currentProviderType = currentProvider.providerId();
                System.Reflection.MethodInfo providerIdMethod = type.GetMethod("ProviderId");
                if (providerIdMethod != null)
                {
                    AuthProvider providerType = (AuthProvider)providerIdMethod.Invoke(null, null);
                    if (providerType == currentProviderType)
                    {
                        object[] constructorArgs = { handle };
                        // The typed wrapper gets the same native handle as the temporary one; it
                        // is built only when both ids are equal.
                        ret = (T)System.Activator.CreateInstance(type, constructorArgs);
                    }
                    else
                    {
                        Debug.Log("provider type is not consistent: " + providerType + " != " + currentProviderType);
                    }
                }
                else
                {
                    Debug.Log("Cannot GetMethod 'ProviderId' from " + type);
                }
            }
            else
            {
                Debug.Log("Native handle of current graph provider is null!");
            }
        }
        else if (type.IsAssignableFrom(typeof(ProfileGraphInterface)))
        {
            ret = _getGraphInterface_Profile() as T;
        }
        else if (type.IsAssignableFrom(typeof(GameFriendsGraphInterface)))
        {
            ret = _getGraphInterface_GameFriends() as T;
        }
        else if (type.IsAssignableFrom(typeof(NonGameFriendsGraphInterface)))
        {
            ret = _getGraphInterface_NonGameFriends() as T;
        }
        return ret;
    }

        /// <summary>
        /// Shared by all GraphService instances; ids count up from 0 and are wrapped into an IntPtr
        /// as the native context.
        /// </summary>
        static int _callbackContextId = 0;
        static object _callbacksLock = new object();
        /// <summary>
        /// Both tables are read and written only under _callbacksLock, because the native callback
        /// can run on another thread.
        /// </summary>
        static Dictionary<int, System.Delegate> _pendingCallbacks = new Dictionary<int, System.Delegate>();
        /// <summary>
        /// Holds an entry only for requests that passed a non-null dispatcher.
        /// </summary>
        static Dictionary<int, IThreadDispatcher> _dispatchers = new Dictionary<int, IThreadDispatcher>();

    internal delegate void WrapperGetUserProfilesCallbackDelegate(bool isSuccess, bool isCache, IntPtr userProfileListPtr, IntPtr errorPtr, IntPtr context);


    /// <summary>
    /// With dispatchCallbackOnUnityThread true, ThreadDispatcherHelper.Dispatcher is used; with
    /// false, null is passed, and the callback runs on the thread that makes the native callback.
    /// </summary>
    public void getUserProfiles(StringList userKeyList, GetUserProfilesCallbackDelegate callback, bool isWithProviderInfo, CacheLoadControl cachePolicy, bool dispatchCallbackOnUnityThread = true)
    {
        if (dispatchCallbackOnUnityThread)
        {
            getUserProfiles(userKeyList, callback, isWithProviderInfo, cachePolicy, ThreadDispatcherHelper.Dispatcher);
        } else {
            getUserProfiles(userKeyList, callback, isWithProviderInfo, cachePolicy, null);
        }
    }

    public void getUserProfiles(StringList userKeyList, GetUserProfilesCallbackDelegate callback, bool isWithProviderInfo, CacheLoadControl cachePolicy, IThreadDispatcher dispatcher)
        {
            int contextId;
            lock (_callbacksLock) {
                // After int.MaxValue the increment wraps to int.MinValue; Dictionary.Add throws if
                // an id is still pending.
                contextId = _callbackContextId++;
                _pendingCallbacks.Add (contextId, callback);
				if (dispatcher != null) {
					_dispatchers.Add (contextId, dispatcher);
				}
            }
        // The entry is registered before the native call, so a callback that arrives at once still
        // finds it.
        _getUserProfiles(userKeyList, WrapperGetUserProfilesCallback, new IntPtr(contextId), isWithProviderInfo, cachePolicy);
    }

        /// <summary>
        /// This overload leaves out isWithProviderInfo and cachePolicy, so it calls the native
        /// variant with neither argument.
        /// </summary>
        public void getUserProfiles(StringList userKeyList, GetUserProfilesCallbackDelegate callback, bool dispatchCallbackOnUnityThread = true)
        {

            if (dispatchCallbackOnUnityThread)
            {
                getUserProfiles(userKeyList, callback, ThreadDispatcherHelper.Dispatcher);
            }
            else
            {
                getUserProfiles(userKeyList, callback, null);
            }

        }

        public void getUserProfiles(StringList userKeyList, GetUserProfilesCallbackDelegate callback, IThreadDispatcher dispatcher)
        {
            int contextId;
            lock (_callbacksLock)
            {
                contextId = _callbackContextId++;
                _pendingCallbacks.Add(contextId, callback);
                if (dispatcher != null)
                {
                    _dispatchers.Add(contextId, dispatcher);
                }
            }
            _getUserProfiles(userKeyList, WrapperGetUserProfilesCallback, new IntPtr(contextId));
        }


	/// <summary>
	/// Static, and marked for MonoPInvokeCallback, so it can be passed to native code as a plain
	/// function pointer; the request is found from the context alone.
	/// </summary>
	[AOT.MonoPInvokeCallback(typeof(WrapperGetUserProfilesCallbackDelegate))]
	internal static void WrapperGetUserProfilesCallback(bool isSuccess, bool isCache, IntPtr userProfileListPtr, IntPtr errorPtr, IntPtr context)
	{
		// These wrappers do not own the native objects, and null pointers become null arguments.
		UserProfileList userProfileList = userProfileListPtr != IntPtr.Zero ? new UserProfileList(userProfileListPtr, false) : null;
		Error error = errorPtr != IntPtr.Zero ? new Error(errorPtr, false) : null;
		// Turns the context back into the id stored by getUserProfiles; for example, IntPtr 5 maps
		// to entry 5.
		int callbackId = context.ToInt32();
		
		System.Delegate pendingCallback;
		bool isPending;
		lock (_callbacksLock) {
			isPending = _pendingCallbacks.TryGetValue(callbackId, out pendingCallback);
		}
		// An id that is not pending, such as one already served, is ignored.
		if (isPending) {
			// On error here context will be removed from the Dictionary
			// in order to not leak memory.
			IThreadDispatcher dispatcher = null;
			GetUserProfilesCallbackDelegate callback = pendingCallback as GetUserProfilesCallbackDelegate;
			try {

				lock (_callbacksLock) {
					_dispatchers.TryGetValue(callbackId, out dispatcher);
				}
				if (dispatcher != null)
                {
					// Copies are made through the copy constructors because the dispatched lambda
					// runs later than this call; the direct path below uses the non-owning
					// wrappers as they are.
					userProfileList = (userProfileList == null) ? null : new UserProfileList (userProfileList);
					error = (error == null) ? null : new Error (error);
					dispatcher.Dispatch(() => {
                    callback(isSuccess, isCache, userProfileList, error);
                });
				} else {
					callback(isSuccess, isCache, userProfileList, error);
				}
			} catch (System.Exception e) {
				// Exceptions thrown by a direct callback, including calling a null delegate, are
				// only logged; a dispatched callback runs later, outside this try.
				UnityEngine.Debug.Log(e.Message);
			} finally {
				// Runs on success and on error, so the entry is removed once the callback has been
				// run or handed to the dispatcher.
				lock (_callbacksLock) {
					_pendingCallbacks.Remove(callbackId);
					if (dispatcher != null) {
						_dispatchers.Remove(callbackId);
					}
				}
			}
		}
	}

		public override ServiceType type() {
			ServiceType ret = (ServiceType)TridentGraphPluginPINVOKE.GraphService_type(swigCPtr);
			return ret;
		}

	public static int GRAPH_OFFSET_MIN {
		get {
			int ret = TridentGraphPluginPINVOKE.GraphService_GRAPH_OFFSET_MIN_get();
			return ret;
		} 
	}

  public static int GRAPH_LIMIT_MAX {
    get {
      int ret = TridentGraphPluginPINVOKE.GraphService_GRAPH_LIMIT_MAX_get();
      return ret;
    } 
  }

	public static int DEFAULT_MESSAGE_CHANNEL {
		get {
			int ret = TridentGraphPluginPINVOKE.GraphService_DEFAULT_MESSAGE_CHANNEL_get();
			return ret;
		} 
	}

	public static string DEFAULT_MESSAGE_EVENT_TYPE {
		get {
			// Read from native code and converted as an ANSI string on every access.
			string ret = Marshal.PtrToStringAnsi(TridentGraphPluginPINVOKE.GraphService_DEFAULT_MESSAGE_EVENT_TYPE_get());
			return ret;
		} 
	}

		public void setDebugLevel(DebugLevel level) {
			TridentGraphPluginPINVOKE.GraphService_setDebugLevel(swigCPtr, (int)level);
		}

		public GraphProvider getCurrentGraphProvider() {
			IntPtr cPtr = TridentGraphPluginPINVOKE.GraphService_getCurrentGraphProvider(swigCPtr);
			// The result does not own the native provider, and a null pointer yields null.
			GraphProvider ret = (cPtr == IntPtr.Zero) ? null : new GraphProvider(cPtr, false);
			return ret;
		}

		private static string _moduleVersion() {
			string ret = TridentGraphPluginPINVOKE.GraphService__moduleVersion();
			return ret;
		}

		private ProfileGraphInterface _getGraphInterface_Profile() {
			IntPtr cPtr = TridentGraphPluginPINVOKE.GraphService__getGraphInterface_Profile(swigCPtr);
			ProfileGraphInterface ret = (cPtr == IntPtr.Zero) ? null : new ProfileGraphInterface(cPtr, false);
			return ret;
		}

		private GameFriendsGraphInterface _getGraphInterface_GameFriends() {
			IntPtr cPtr = TridentGraphPluginPINVOKE.GraphService__getGraphInterface_GameFriends(swigCPtr);
			GameFriendsGraphInterface ret = (cPtr == IntPtr.Zero) ? null : new GameFriendsGraphInterface(cPtr, false);
			return ret;
		}

		private NonGameFriendsGraphInterface _getGraphInterface_NonGameFriends() {
			IntPtr cPtr = TridentGraphPluginPINVOKE.GraphService__getGraphInterface_NonGameFriends(swigCPtr);
			NonGameFriendsGraphInterface ret = (cPtr == IntPtr.Zero) ? null : new NonGameFriendsGraphInterface(cPtr, false);
			return ret;
		}

		private void _getUserProfiles(StringList userKeyList, WrapperGetUserProfilesCallbackDelegate callback, IntPtr context, bool isWithProviderInfo, CacheLoadControl cachePolicy) {
			TridentGraphPluginPINVOKE.GraphService__getUserProfiles__SWIG_0(swigCPtr, StringList.getCPtr(userKeyList), callback, context, isWithProviderInfo, (int)cachePolicy);
			// An exception recorded during the native call is rethrown here, on the calling
			// thread.
			if (TridentGraphPluginPINVOKE.SWIGPendingException.Pending) throw TridentGraphPluginPINVOKE.SWIGPendingException.Retrieve();
		}

		private void _getUserProfiles(StringList userKeyList, WrapperGetUserProfilesCallbackDelegate callback, IntPtr context, bool isWithProviderInfo) {
			TridentGraphPluginPINVOKE.GraphService__getUserProfiles__SWIG_1(swigCPtr, StringList.getCPtr(userKeyList), callback, context, isWithProviderInfo);
			if (TridentGraphPluginPINVOKE.SWIGPendingException.Pending) throw TridentGraphPluginPINVOKE.SWIGPendingException.Retrieve();
		}

		private void _getUserProfiles(StringList userKeyList, WrapperGetUserProfilesCallbackDelegate callback, IntPtr context) {
			TridentGraphPluginPINVOKE.GraphService__getUserProfiles__SWIG_2(swigCPtr, StringList.getCPtr(userKeyList), callback, context);
			if (TridentGraphPluginPINVOKE.SWIGPendingException.Pending) throw TridentGraphPluginPINVOKE.SWIGPendingException.Retrieve();
		}
	}
}
