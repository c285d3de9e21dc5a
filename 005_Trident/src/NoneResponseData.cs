using System;
using UnityEngine;

/// <summary>
/// レスポンス無し
/// </summary>
[System.Serializable]
public class NoneResponseData : BaseResponseData {}
