/*
 * Wraps a native graph provider behind a HandleRef and lets a C# subclass supply providerId to
 * native code. The public constructor creates and owns a new native object, then connects a
 * callback delegate. The internal constructor only wraps an existing pointer with the ownership
 * flag it is given.
 */
namespace Trident {

using System;
using System.Runtime.InteropServices;

public class GraphProvider : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// True only for objects made by the public constructor; while set, Dispose clears it and throws
  /// instead of releasing the native object.
  /// </summary>
  protected bool swigCMemOwn;

    public delegate int SwigDelegateGraphProvider_0();
  SwigDelegateGraphProvider_0 swigDelegate0;

  internal GraphProvider(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public GraphProvider() : this(TridentGraphPluginPINVOKE.new_GraphProvider(), true) {
    SwigDirectorConnect();
  }

  internal static HandleRef getCPtr(GraphProvider obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          throw new MethodAccessException("C++ destructor does not have public access");
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual AuthProvider providerId() {
    AuthProvider ret = (AuthProvider)TridentGraphPluginPINVOKE.GraphProvider_providerId(swigCPtr);
    return ret;
  }

  private void SwigDirectorConnect() {
    // The delegate is created only when a subclass overrides providerId; otherwise swigDelegate0
    // stays null and null is passed to the connect call.
    if (SwigDerivedClassHasMethod("providerId", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateGraphProvider_0(SwigDirectorproviderId);
    TridentGraphPluginPINVOKE.GraphProvider_director_connect(swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // GetMethod always finds providerId at least on GraphProvider, so the result is non-null;
    // IsSubclassOf is false for GraphProvider itself, so this is true only for an override.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(GraphProvider));
    return hasDerivedMethod;
  }

  private int SwigDirectorproviderId() {
    // Native code receives the enum as its int value.
    return (int)providerId();
  }

  private static Type[] swigMethodTypes0 = new Type[]{  };
}

}
