using System.Collections.Generic;

namespace ASClientOperations
{
	/// <summary>
	/// Base for types that write themselves to a byte[] and read back from an offset; Deserialize
	/// returns the index just past what it read, so calls can be chained.
	/// </summary>
	public abstract class CommunicationSerializer
	{
		protected bool isClear = true;
		public bool IsClear{ get {return isClear;}}

		/// <summary>
		/// byte[]→データに復元
		/// </summary>
		/// <returns>The deserialize.</returns>
		/// <param name="byteArray">Byte array.</param>
		/// <param name="readStartIndexNum">Read start index number.</param>
		/// <param name="successFlg">Success flag.</param>
		public abstract int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg);

		/// <summary>
		/// 登録内容をまとめて、一つのbyte[]に変換
		/// </summary>
		/// <returns>The serialize.</returns>
		public abstract byte[] Serialize();

		/// <summary>
		/// リクエスト変換用メソッド
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="parameters">Parameters.</param>
		public bool TryDeserialize(byte key, Dictionary<byte, object> parameters)
		{
			object valueObj;
			byte[] valueByteArray;
			//キーがリクエスト引数にあるかチェック 
			if (parameters.TryGetValue(key, out valueObj))
			{
				//リクエスト引数を変換
				valueByteArray = (byte[])valueObj;
			} 
			else 
			{ 
				//リクエスト引数に無い場合は失敗
				return false;
			}
			bool successFlg = true;
			// The returned index is dropped here; only the success flag matters to callers of this
			// overload.
			Deserialize(valueByteArray, 0, out successFlg);
			return successFlg;
		}
		
		/// <summary>
		/// Reads from readStartIndexNum (default 0) and reports only success, not how many bytes
		/// were used.
		/// </summary>
		public bool TryDeserialize(byte[] byteArray, int readStartIndexNum=0)
		{
			bool successFlg = true;
			Deserialize(byteArray, readStartIndexNum, out successFlg);
			return successFlg;
		}

		/// <summary>
		/// クリア（空にする）
		/// </summary>
		public virtual void Clear()
		{
			isClear = true;
		}
	}
}
