/*
 * Wraps a native paged list of user profiles: offset, limit, count, total and the profile list,
 * each property going straight to the native object. Objects built from a raw pointer with
 * cMemoryOwn false only borrow their native object. Objects made by the public constructors own
 * theirs. Dispose, or the finalizer, deletes an owned object once and then clears the handle.
 */
namespace Trident {
using System;
using System.Runtime.InteropServices;

/// GraphProfileResponse handles game friend user profile list with total count and paging.
public class GraphProfileResponse : System.IDisposable {
  internal GraphProfileResponse(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Allocates a fresh native response owned by this wrapper.
  /// </summary>
  public GraphProfileResponse() : this(TridentGraphPluginPINVOKE.new_GraphProfileResponse__SWIG_0(), true) {
  }

  /// <summary>
  /// Makes an owned native copy of rhs; a null rhs becomes a zero handle, and a pending native
  /// exception is rethrown.
  /// </summary>
  public GraphProfileResponse(GraphProfileResponse rhs) : this(TridentGraphPluginPINVOKE.new_GraphProfileResponse__SWIG_1(GraphProfileResponse.getCPtr(rhs)), true) {
    if (TridentGraphPluginPINVOKE.SWIGPendingException.Pending) throw TridentGraphPluginPINVOKE.SWIGPendingException.Retrieve();
  }

  internal static HandleRef getCPtr(GraphProfileResponse obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Finalizer path for owned objects that were never disposed.
  /// </summary>
  ~GraphProfileResponse() {
    Dispose();
  }

  /// <summary>
  /// The flag is cleared before deletion and the handle is zeroed after it, so a second Dispose or
  /// the finalizer deletes nothing more.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          TridentGraphPluginPINVOKE.delete_GraphProfileResponse(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      global::System.GC.SuppressFinalize(this);
    }
  }

  public int offset {
    set {
      TridentGraphPluginPINVOKE.GraphProfileResponse_offset_set(swigCPtr, value);
    } 
    get {
      int ret = TridentGraphPluginPINVOKE.GraphProfileResponse_offset_get(swigCPtr);
      return ret;
    } 
  }

  public int limit {
    set {
      TridentGraphPluginPINVOKE.GraphProfileResponse_limit_set(swigCPtr, value);
    } 
    get {
      int ret = TridentGraphPluginPINVOKE.GraphProfileResponse_limit_get(swigCPtr);
      return ret;
    } 
  }

  public int count {
    set {
      TridentGraphPluginPINVOKE.GraphProfileResponse_count_set(swigCPtr, value);
    } 
    get {
      int ret = TridentGraphPluginPINVOKE.GraphProfileResponse_count_get(swigCPtr);
      return ret;
    } 
  }

  public int total {
    set {
      TridentGraphPluginPINVOKE.GraphProfileResponse_total_set(swigCPtr, value);
    } 
    get {
      int ret = TridentGraphPluginPINVOKE.GraphProfileResponse_total_get(swigCPtr);
      return ret;
    } 
  }

  /// <summary>
  /// The setter hands over the list's native handle, or a zero handle when value is null.
  /// </summary>
  public UserProfileList userProfiles {
    set {
      TridentGraphPluginPINVOKE.GraphProfileResponse_userProfiles_set(swigCPtr, UserProfileList.getCPtr(value));
    } 
    get {
      IntPtr cPtr = TridentGraphPluginPINVOKE.GraphProfileResponse_userProfiles_get(swigCPtr);
      // Wrapped without ownership, so disposing the returned list frees nothing; a zero pointer
      // gives null.
      Trident.UserProfileList ret = (cPtr == IntPtr.Zero) ? null : new Trident.UserProfileList(cPtr, false);
      return ret;
    } 
  }

  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
}

}
