/*
 * Turns the running Unity platform into the strings used for asset bundle folders and platform
 * names: each public method reads Application.platform and hands it to its own private switch. Any
 * platform outside the five listed cases, the editor included, gets null from both, so callers
 * must handle null.
 */
using UnityEngine;

namespace AssetBundles {
  public class Utility {

    public const string AssetBundlesOutputPath = "AssetBundles";


    public static string GetPlatformPath () {
      return GetPlatformForAssetBundlesPath (Application.platform);
    }


    public static string GetPlatformName () {
      return GetPlatformForAssetBundlesName (Application.platform);
    }

    /// <summary>
    /// Android and iOS are lower case here but capitalised in the name mapping below; the other
    /// three spellings match.
    /// </summary>
    static string GetPlatformForAssetBundlesPath (RuntimePlatform platform) {
      switch (platform) {
        case RuntimePlatform.Android:
          return "android";
        case RuntimePlatform.IPhonePlayer:
          return "ios";
        case RuntimePlatform.WebGLPlayer:
          return "WebGL";
        case RuntimePlatform.WindowsPlayer:
          return "Windows";
        case RuntimePlatform.OSXPlayer:
          return "OSX";
      }

      return null;
    }

    static string GetPlatformForAssetBundlesName (RuntimePlatform platform) {
      switch (platform) {
        case RuntimePlatform.Android:
          return "Android";
        case RuntimePlatform.IPhonePlayer:
          return "iOS";
        case RuntimePlatform.WebGLPlayer:
          return "WebGL";
        case RuntimePlatform.WindowsPlayer:
          return "Windows";
        case RuntimePlatform.OSXPlayer:
          return "OSX";
      }

      return null;
    }

  }

}
