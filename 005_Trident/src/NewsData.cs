/*
 * Builds one news item from a parsed dictionary, reading its id, title and body by key.
 */
using System.Collections.Generic;
using System;

public class NewsData : BaseData
{
  public NewsData(Dictionary<string, object> _data)
  {
    // Each value is read once here; the setters are private, so the item does not change
    // afterwards.
    this.newsId = DataGetter.GetDictData<UInt32>(_data, "newsId");
    this.title = DataGetter.GetDictData<string>(_data, "title");
    this.body = DataGetter.GetDictData<string>(_data, "body");
  }

  /// <summary>
  /// ニュースID
  /// </summary>
  public UInt32 newsId { get; private set; }

  /// <summary>
  /// ニュースタイトル
  /// </summary>
  public string title { get; private set; }

  /// <summary>
  /// お知らせ本文
  /// </summary>
  public string body { get; private set; }
}
