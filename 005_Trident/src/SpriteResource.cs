/*
 * Loads one of a fixed set of sprite atlases by kind and passes the resource and its UnityUIAtlas
 * component to a callback. The load runs on ResourceManager's coroutine, and LoadSprite is itself
 * a coroutine the caller can yield on until the callback has fired.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class SpriteResource
{
    public enum Kind
    {
        Command,
        MiniCommand
    }

    /// <summary>
    /// 読み込んで良いリソースの一覧
    /// </summary>
    private static readonly Dictionary<Kind, string> READONLY_PATH_LIST = new Dictionary<Kind, string>()
    {
        {Kind.Command, "Debug/CommandButton/CommandNormalAtlas"},
        
        {Kind.MiniCommand, "Debug/CommandButton/CommandShortAtlas"}
    };

    /// <summary>
    /// Prevents instances, so only the static members are used.
    /// </summary>
    private SpriteResource()
    {
    }


    /// <summary>
    /// 指定した種類の画像リソースを読み込む
    /// </summary>
    public static IEnumerator LoadSprite(Kind kind, System.Action<ResourceObj, UnityUIAtlas> callback)
    {
        string path = READONLY_PATH_LIST[kind];
        bool isLoading = true;

        // The enum value is also passed, as a uint, to TorokkoResource.LoadSprites.
        ResourceManager.Instance.StartCoroutine(TorokkoResource.LoadSprites(path, (uint)kind,delegate(ResourceObj obj) {
            isLoading = false;
            GameObject atlasObj = obj.GetRes(0) as GameObject;

            if (callback != null) callback(obj, atlasObj.GetComponent<UnityUIAtlas>());
        }));

        // Polls once per frame until the load callback clears the flag.
        while(isLoading){
            yield return null;
        }
    }
}
