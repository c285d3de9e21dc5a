/*
 * Thin static pass-through to Unity's Application and SceneManager: frame rate, license check, URL
 * opening and scene loads, each load either blocking or returning the AsyncOperation to poll or
 * yield on.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// アプリ全体の設定とシーンのロードの窓口
/// </summary>
public static class App
{
	public static int targetFrameRate
	{
		get { return Application.targetFrameRate; }
		set { Application.targetFrameRate = value; }
	}

	public static bool HasProLicense()
	{
		return Application.HasProLicense();
	}

	/// <summary>
	/// LoadScene in its default Single mode unloads the loaded scenes; the Additive variants below
	/// keep them.
	/// </summary>
	public static void LoadLevel(string sceneName)
	{
		SceneManager.LoadScene(sceneName);
	}

	public static AsyncOperation LoadLevelAsync(string sceneName)
	{
		return SceneManager.LoadSceneAsync(sceneName);
	}

	public static void LoadLevelAdditive(string sceneName)
	{
		SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
	}

	public static AsyncOperation LoadLevelAdditiveAsync(string sceneName)
	{
		return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
	}

	public static void OpenURL(string url)
	{
		Application.OpenURL(url);
	}
}
