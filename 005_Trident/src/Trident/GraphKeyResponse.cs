/*
 * Wraps a native paged list of user keys: offset, limit, count, total and the key list, each
 * property reading or writing the native object directly. Objects built from a raw pointer with
 * cMemoryOwn false only borrow that object. The public constructors allocate owned objects, which
 * Dispose or the finalizer deletes exactly once.
 */
namespace Trident {
using System;
using System.Runtime.InteropServices;

/// GraphKeyResponse handles game friend user keys with total count and paging.
public class GraphKeyResponse : System.IDisposable {
  internal GraphKeyResponse(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Allocates a new native response that this wrapper owns.
  /// </summary>
  public GraphKeyResponse() : this(TridentGraphPluginPINVOKE.new_GraphKeyResponse__SWIG_0(), true) {
  }

  /// <summary>
  /// Creates an owned native copy of rhs; a null rhs is passed as a zero handle, and any
  /// native-side exception is rethrown.
  /// </summary>
  public GraphKeyResponse(GraphKeyResponse rhs) : this(TridentGraphPluginPINVOKE.new_GraphKeyResponse__SWIG_1(GraphKeyResponse.getCPtr(rhs)), true) {
    if (TridentGraphPluginPINVOKE.SWIGPendingException.Pending) throw TridentGraphPluginPINVOKE.SWIGPendingException.Retrieve();
  }

  internal static HandleRef getCPtr(GraphKeyResponse obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Covers owned objects that were never disposed explicitly.
  /// </summary>
  ~GraphKeyResponse() {
    Dispose();
  }

  /// <summary>
  /// Clearing the flag before deleting and resetting the handle afterwards make repeated calls,
  /// including from the finalizer, do nothing more.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          TridentGraphPluginPINVOKE.delete_GraphKeyResponse(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      global::System.GC.SuppressFinalize(this);
    }
  }

  public int offset {
    set {
      TridentGraphPluginPINVOKE.GraphKeyResponse_offset_set(swigCPtr, value);
    } 
    get {
      int ret = TridentGraphPluginPINVOKE.GraphKeyResponse_offset_get(swigCPtr);
      return ret;
    } 
  }

  public int limit {
    set {
      TridentGraphPluginPINVOKE.GraphKeyResponse_limit_set(swigCPtr, value);
    } 
    get {
      int ret = TridentGraphPluginPINVOKE.GraphKeyResponse_limit_get(swigCPtr);
      return ret;
    } 
  }

  public int count {
    set {
      TridentGraphPluginPINVOKE.GraphKeyResponse_count_set(swigCPtr, value);
    } 
    get {
      int ret = TridentGraphPluginPINVOKE.GraphKeyResponse_count_get(swigCPtr);
      return ret;
    } 
  }

  public int total {
    set {
      TridentGraphPluginPINVOKE.GraphKeyResponse_total_set(swigCPtr, value);
    } 
    get {
      int ret = TridentGraphPluginPINVOKE.GraphKeyResponse_total_get(swigCPtr);
      return ret;
    } 
  }

  /// <summary>
  /// The setter passes the list's native handle, or a zero handle for null.
  /// </summary>
  public StringList userKeys {
    set {
      TridentGraphPluginPINVOKE.GraphKeyResponse_userKeys_set(swigCPtr, StringList.getCPtr(value));
    } 
    get {
      IntPtr cPtr = TridentGraphPluginPINVOKE.GraphKeyResponse_userKeys_get(swigCPtr);
      // The returned list is wrapped without ownership, so disposing it does not delete anything;
      // a zero pointer yields null.
      Trident.StringList ret = (cPtr == IntPtr.Zero) ? null : new Trident.StringList(cPtr, false);
      return ret;
    } 
  }

  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
}

}
