using UnityEngine;
using System;
using System.Collections.Generic;

public class AppLayerPerser
{
    public string originUrl;
    public string scheme;
    public string basePath;
    public Dictionary<string,string> paramData;

    public AppLayerPerser( string url )
    {
        paramData = new Dictionary<string, string>();
        
        originUrl = url;
        string[] perseScheme = originUrl.Split( new string[]{"://"}, StringSplitOptions.None );
        if( perseScheme.Length > 1 )
        {
            scheme = perseScheme[0];
            
            string[] perseBasePath = perseScheme[1].Split( '?' );
            basePath = perseBasePath[0];

            if( perseBasePath.Length > 1 )
            {
                string[] perseParam = perseBasePath[1].Split( '&' );
                foreach( string s in perseParam )
                {
                    // Pairs with an empty side or without exactly one '=' are skipped, e.g.
                    // "a=b=c" or "x"; a repeated key makes Dictionary.Add throw ArgumentException.
                    string[] param = s.Split( '=' );
                    if( param.Length == 2 && 
                       string.IsNullOrEmpty( param[0] ) == false && 
                       string.IsNullOrEmpty( param[1] ) == false )
                    {
                        paramData.Add( param[0], param[1] );
                    }
                }
            }
        }
    }
}
