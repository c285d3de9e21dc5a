/*
 * Shows an image in a RawImage. It reads the image from a same-named file in the download folder's
 * img directory when one is present, and otherwise from the given path. Loads run through
 * TorokkoResource on ResourceManager's coroutine runner. Each load and each DestroyImage bumps a
 * load number, which lets late results be released instead of shown. The component holds one
 * ResourceObj at a time and releases it when that resource is replaced or the component is
 * destroyed.
 */
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class WebImage : MonoBehaviour
{
    /// <summary>
    /// 画像
    /// </summary>
    public RawImage m_DisplayImage;

    /// <summary>
    /// ロードするコルーチン
    /// </summary>
    private Coroutine m_LoadCoroutine;

    /// <summary>
    /// 通信で取得したリソースオブジェクト
    /// </summary>
    private ResourceObj m_Resource;         

    /// <summary>
    /// 対象のファイルパス
    /// </summary>
    private string m_FilePath;

    /// <summary>
    /// 自前ローカルパスを読み込む場合のヘッダ
    /// </summary>
    private const string LOCAL_HEAD_PATH = "file://";

    /// <summary>
    /// 画像を保管するディレクトリ名
    /// </summary>
    private const string DIRECTORY_NAME = "img";

    /// <summary>
    /// 現在ロード中のリソースID
    /// </summary>
    private uint m_ResId;

    /// <summary>
    /// 最新のロード番号
    /// </summary>
    private int m_LoadCount;

    /// <summary>
    /// 画像ロード時にNativeSizeに変換するか
    /// </summary>
    [SerializeField]
    private bool m_DoSetNativeSize = true;

    void Awake()
    {
        m_DisplayImage = GetComponent<RawImage>();
        //下地の意味も込めて、透明色によって透明の表示にしておく
        m_DisplayImage.color = Color.clear;
    }

    void OnDestroy()
    {
        DestroyImage();
    }

    /// <summary>
    /// 通常の画像ファイルの読み込みタイプ
    /// </summary>
    /// <param name="path"></param>
    /// <param name="resId"></param>
    public void LoadImage(string path, uint resId)
    {
        if (m_LoadCoroutine != null)
        {
            // Stops only this component's outer coroutine. The inner load on ResourceManager may
            // still finish, and the load number check then discards its result.
            StopCoroutine(m_LoadCoroutine);
        }

        string fileName = Path.GetFileName(path);
        bool isHitFile = false;

        //同じDataディレクトリをみて、同じファイル名をもっているか確認
        if (Directory.Exists(Util.GetDownloadDataPath() + DIRECTORY_NAME))
        {
            // Matches by file name alone, in the top level of the folder only, with an exact
            // case-sensitive comparison.
            string[] allFiles = Directory.GetFiles(Util.GetDownloadDataPath() + DIRECTORY_NAME, "*", SearchOption.TopDirectoryOnly);
            for (int i = 0; i < allFiles.Length; i++)
            {
                string targetFile = allFiles[i];
                string targetFileName = Path.GetFileName(targetFile);
                if (fileName.Equals(targetFileName))
                {
                    //同じファイルがいたら、ローカルから読み込む
                    isHitFile = true;
                    m_FilePath = targetFile;
                    break;
                }
            }
        }

        if (isHitFile)
        {
            LoadLocalImage(m_FilePath, resId);
        }
        else
        {
            m_ResId = resId;
            m_LoadCoroutine = StartCoroutine(LoadImageInternal(path, resId));
        }
    }

    /// <summary>
    /// 画像の読み込み
    /// </summary>
    /// <param name="_path"></param>
    /// <param name="_id"></param>
    /// <returns></returns>
    private IEnumerator LoadImageInternal(string _path, uint _id, System.Action _loadCallback = null)
    {
        m_FilePath = _path;
        // Example: a first load takes number 1. A second LoadImage makes it 2, so when the first
        // result arrives, 1 != 2 and its resource is released unused.
        int loadNo = ++m_LoadCount;
        // Runs on ResourceManager's instance, so the load does not stop with this component's
        // coroutine; yielding on it waits for it to finish.
        yield return SingletonMonoBehaviour<ResourceManager>.Instance.StartCoroutine(TorokkoResource.LoadWebImage(m_FilePath, _id, res =>
        {
            if (loadNo != m_LoadCount)
            {
                res.Release();
                return;
            }
            if (m_Resource != null)
            {
                //使い終わったリソースを解放
                m_Resource.Release();
            }

            m_Resource = res;
            // The texture is taken from the resource's first entry. A null or non-Texture result
            // leaves the image unchanged and skips the callback.
            Texture tex = m_Resource.GetRes(0) as Texture;
            bool result = SetTexture(tex);
            if (_loadCallback != null && result)
            {
                _loadCallback();
            }
        }));

        m_LoadCoroutine = null;
    }

    /// <summary>
    /// 使い終わった時にコールするメソッド
    /// </summary>
    public void DestroyImage()
    {
        // Bumping the number makes any load still in flight release its result instead of
        // displaying it after destruction.
        m_LoadCount++;
        if(m_LoadCoroutine != null)
        {
            StopCoroutine(m_LoadCoroutine);
            m_LoadCoroutine = null;
        }
        m_DisplayImage.texture = null;

        // ロード済みのリソースがあれば解放する
        if (m_Resource != null)
        {
            //表示していたリソースがあれば解放
            m_Resource.Release();
            m_Resource = null;
        }
    }

    /// <summary>
    /// ローカルの画像ファイルの読み込みタイプ
    /// </summary>
    /// <param name="_filePath"></param>
    /// <param name="_id"></param>
    public void LoadLocalImage(string _filePath, uint _id, System.Action _loadEndCallback = null)
    {
        string path = LOCAL_HEAD_PATH + _filePath;
        m_LoadCoroutine = StartCoroutine(LoadImageInternal(path, _id, _loadEndCallback));
    }

    /// <summary>
    /// テクスチャにする
    /// </summary>
    /// <param name="_tex"></param>
    /// <param name="_isNativeSize"></param>
    /// <returns></returns>
    private bool SetTexture(Texture _tex, bool _isNativeSize=false)
    {
        if (_tex == null)
        {
            return false;
        }

        //透明色を通常の色に戻して、正常に表示させる
        m_DisplayImage.color = Color.white;
        m_DisplayImage.texture = _tex;

        if(_isNativeSize == true)
        {
            m_DisplayImage.SetNativeSize();
        }

        return true;
    }
}
