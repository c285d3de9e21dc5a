/*
 * Parses a message of the form path?key=value&key=value into a path and a dictionary of
 * URL-unescaped values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WebMediatorMessage
{
    public string path;
    public Dictionary<string, string> args;
    public WebMediatorMessage(string rawMessage)
    {
        string[] pathWithArgs = rawMessage.Split("?"[0]);
        path = pathWithArgs[0];
        args = new Dictionary<string, string>();
        
        if (pathWithArgs.Length > 1)
        {
            string[] rawArgs = pathWithArgs[1].Split("&"[0]);

            foreach (string rawArg in rawArgs)
            {
                string[] item = rawArg.Split("="[0]);
                // Keys stay escaped, and a repeated key keeps its last value, so "a=1&a=%20"
                // stores a space under a.
                args[item[0]] = WWW.UnEscapeURL(item[1]);
            }
        }
    }
}
