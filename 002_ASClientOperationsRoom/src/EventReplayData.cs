/*
 * Holds one replayed event as a numeric code plus a parameter dictionary, both set empty for
 * callers to fill.
 */
using System.Collections.Generic;
using ASClientOperations.Room.Event;

namespace ASClientOperations.Room
{
	/// <summary>
	/// リプレイイベントデータ（クライアント・ＳＥ側で使用）
	/// </summary>
	public class EventReplayData
	{
		public byte Code;
		public Dictionary<byte, object> Parameters;

		public EventReplayData(){
			Code = 0;
			Parameters = new Dictionary<byte, object> ();
		}
	}
}
