/*
 * Keeps a static registry of movie objects keyed by rising integer IDs. CreateMovieInstance builds
 * a cube with its mesh hidden under a parent and sizes it. Create then adds a MoviePlayer and
 * stores the object under the next key. The start, stop, pause and release calls look that key up
 * and forward to the object's MoviePlayer, so an ID is valid only from creation until MovieRelease
 * or MovieAllRelease. When App.HasProLicense() is false, creation runs the callback at once and
 * returns 0, and start, stop, pause and single release return without effect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Movie
{

	const string CONST_MOVIE_PATH = "/Assets/StreamingAssets/Movie/";
	/// <summary>
	/// Rewritten on every CreateMovieInstance call as the download data path plus "Movie/".
	/// </summary>
	static string localCpkFilePath;

    // アニメーションのインスタンス数.
    static int keyCount = 0;
	// 動画インスタンス辞書.
	static Dictionary< int , GameObject > dicObject = new Dictionary<int , GameObject>();

    

    /// <summary>
    /// Create Instance of MovieMaterial.
    /// </summary>
    /// <param name="parentObj">object to attach movie.</param>
    /// <returns> Instance ID.</returns>
	public static int CreateMovieInstance( string movieCpkName , string movieUsmName , GameObject parentObj , RectTransform tra = null , Action callBack = null ){

		// ムービープレイヤーが利用不可の場合は、コールバック呼んでスルー
		if(!App.HasProLicense() ){
			// Runs synchronously, before CreateMovieInstance returns.
			if(callBack != null ){
				callBack();
			}
			// 0 never names a registered instance, because Create increments keyCount before using
			// it as a key.
			return 0;
		}

		bool cpkFlag = false;
		localCpkFilePath = Util.GetDownloadDataPath() + "Movie/";
		string path;

		// A non-empty cpk name means the usm is read from inside that archive. For example, cpk
		// "a.cpk" with usm "b.usm" gives path ".../Movie/a.cpk" with "b.usm" as the movie name
		// inside it, and cpkFlag picks the three-argument MoviePlayer.Initialize.
		if(movieCpkName != string.Empty ) {
			path = Path.Combine(localCpkFilePath , movieCpkName);
			cpkFlag = true;
		} else  {
			// CPKファイルが同じ名前じゃない場合はCPK感知しないでやる！
			path = Path.Combine( localCpkFilePath , movieUsmName );
			cpkFlag = false;
		}

	
		// A missing file is only logged; the instance is still created and registered.
		if (!File.Exists(path))
		{
			Debug.LogError("this path is unavailable.check CPKFileNeme : \n" + path);
		}

		// The cube's mesh is only a carrier: the movie is shown through the RawImage that
		// MoviePlayer adds.
		GameObject movieObject = GameObject.CreatePrimitive(PrimitiveType.Cube);
		// Movieなのでメッシュは非表示に
		MeshRenderer quadMesh = movieObject.GetComponent<MeshRenderer>();
		quadMesh.enabled = false;
		// PrimitiveTypeはRectTransform付かないので、付けとく
		movieObject.AddComponent<RectTransform> ();


		// With no parent the object stays at the scene root on its default layer, and creation
		// continues.
		if (parentObj == null )
		{
			Debug.LogError("no parent object"); 
		} else {
			// parentの子供に
			Util.Attach (parentObj, movieObject);
			// 親オブジェクトと同じレイヤーに
			movieObject.layer = parentObj.layer;
		}
		RectTransform rectTra = movieObject.GetComponent<RectTransform> ();

		// Copies position and size from tra; otherwise localScale becomes 640 x 1136 with z left
		// at 0.
		if( tra != null ){
			rectTra.SetPos( tra.GetPos() );
			rectTra.SetWidth( tra.GetWidth() );
			rectTra.SetHeight( tra.GetHeight() );
		} else {
			rectTra.localScale = new Vector3 (640 , 1136 );
		}

        // Create names the object "movie" plus key, and this line then overrides that name. For
        // example, key 7 ends as "Movie_007".
        var  keyID = Create(path,movieUsmName, movieObject, callBack,cpkFlag );
		movieObject.name = "Movie_" + keyID.ToString("000");

		return keyID;
    }

    /// <summary>
    /// Instance MovieMaterial.
    /// </summary>
    /// <param name="obj">object to apply movie.</param>
    /// <returns> Instance ID.</returns>
    static int Create(string path , string usmName , GameObject obj , Action callBack = null , bool cpkFlag = true )
	{
        // Pre-incremented, so keys start at 1 and keep rising until MovieAllRelease resets the
        // count.
        keyCount++;
		int key = keyCount;
		obj.gameObject.name = "movie" + key;
		// The BGM master volume is read once here; later volume changes do not reach this player.
		float volume = SingletonMonoBehaviour<PlayerManager>.Instance.GetMasterVolumeBGM();
		MoviePlayer movieMat = obj.AddComponent<MoviePlayer>();
		// When cpkFlag is true, path is the archive and usmName the movie inside it; when false,
		// path is the movie file and usmName is not passed on.
		if( cpkFlag ){
			movieMat.Initialize(usmName,path, callBack,volume);
		} else {
			movieMat.Initialize(path, callBack,volume);
		}
		// Dictionary.Add throws on a duplicate key. Keys stay unique because keyCount only resets
		// together with dicObject.Clear.
		dicObject.Add( key, obj);
		
		return key;
    }

	/// <summary>
	/// Start MovieMaterial.
	/// </summary>
	/// <param name="ID">Instance ID.</param>
	/// <param name="loop">Loop Play.</param>
	public static void MovieStart(int ID, bool loop = false)
    {
		if( !App.HasProLicense() ){
				return;
		}
        // Unknown or already released IDs are logged and ignored.
        if (!dicObject.ContainsKey(ID))
        {
            Debug.LogError("Failed to ID" + ID + " Object");
            return;
        }
		GameObject obj = dicObject[ID].gameObject;
		MoviePlayer movieMat = obj.GetComponent<MoviePlayer>();
        
		// MoviePlayer starts playback in a coroutine, so the movie may begin some frames later.
		movieMat.MovieStart(loop);	
	}

	/// <summary>
	/// Stop MovieMaterial.
	/// </summary>
	/// <param name="ID">Instance ID.</param>
	public static void MovieStop(int ID)
    {
		if( !App.HasProLicense() ){
			return;
		}
		Debug.Log("Movie.Stop ID" + ID );
        if (!dicObject.ContainsKey(ID)) 
        {
			Debug.LogError("Failed to ID" + ID + " Object");
            return;
        }
        MoviePlayer movieMat = dicObject[ID].gameObject.GetComponent<MoviePlayer>();
		movieMat.MovieStop();	
    }


	/// <summary>
	/// MovieMaterialプレイヤーを返す
	/// </summary>
	/// <param name="ID">Instance ID.</param>
	public static MoviePlayer GetMoviePlayer( int ID ) {
		// Unlike the other calls, this has no license check; unknown IDs return null.
		if (!dicObject.ContainsKey(ID)) 
		{
			Debug.LogError("Failed to ID" + ID + " Object");
			return null;
		}
		return  dicObject[ID].gameObject.GetComponent<MoviePlayer>();
	}

    /// <summary>
    /// Pause or UnPause MovieMaterial.
    /// </summary>
    /// <param name="ID">Instance ID.</param>
	public static void MoviePause (int ID)
    {
		if( !App.HasProLicense() ){
			return;
		}
		Debug.Log("Movie.Pause ID" + ID );

        if (!dicObject.ContainsKey(ID))
        {
            Debug.LogError("Failed to ID" + ID + " Object");
            return;
        }
		MoviePlayer movieMat = dicObject[ID].gameObject.GetComponent<MoviePlayer>();
		// Each call toggles between paused and playing.
		movieMat.MoviePause();	
	}


	/// <summary>
	/// Release MovieMaterial. (return Buffer)
	/// </summary>
	/// <param name="ID">Instance ID.</param>
	public static void MovieRelease(int ID)
	{
		if( !App.HasProLicense() ){
			return;
		}
		Debug.Log("Movie.Release ID" + ID );
        if (!dicObject.ContainsKey(ID))
        {
			Debug.LogError("Failed to ID" + ID + " Object");
            return;
        }

        var movieMat = dicObject[ID].gameObject.GetComponent<MoviePlayer>();
        // Stops playback, which runs the callback, and unbinds the CPK. Destroy takes effect at
        // the end of the frame, but removing the key makes the ID invalid at once.
        movieMat.MovieRelease();	
		// 終了時にDestroyする。
        MonoBehaviour.Destroy(movieMat.gameObject);
        dicObject.Remove(ID);
		Debug.Log("ID" + ID + " object is derete");
    }

	/// <summary>
	/// MovieMaterialの終了
	/// </summary>
	public static void MovieAllRelease()
	{
		Debug.Log("Movie.All Release");
		// Has no license check. Entries whose GameObject Unity already destroyed compare equal to
		// null and are skipped. The dictionary is only cleared after the loop, so it is not
		// modified while being enumerated.
		foreach (var pair in dicObject)
		{
			if( dicObject[pair.Key].gameObject == null ){
				continue;
			}
            var movieMat = dicObject[pair.Key].gameObject.GetComponent<MoviePlayer>();
            movieMat.MovieRelease();
            MonoBehaviour.Destroy(movieMat.gameObject);
        }
		dicObject.Clear();
        // カウントをクリア
        keyCount = 0;
		
	}

}
