/*
 * Reads and writes an error notification whose payload is a single 2-byte ErrorCode in
 * BitConverter's machine byte order, so both ends must share the same endianness. Deserialize
 * returns the index just past what it read, which lets a caller chain several readers over one
 * buffer. Clear resets the code to NONE.
 */
using System;
using System.Collections.Generic;

namespace ASClientOperations.Room.Event
{
	/// <summary>
	/// エラー通知
	/// </summary>
	public class EventError : CommunicationSerializer
	{
        /// <summary>エラーコード</summary>
        public ErrorCode errorCode;
        

        /// <summary>
        /// バイト配列をデシリアライズする。
        /// </summary>
        /// <param name="byteArray"></param>
        /// <param name="readStartIndexNum"></param>
        /// <param name="successFlg"></param>
        /// <returns></returns>
        public override int Deserialize( byte[] byteArray, int readStartIndexNum, out bool successFlg )
		{
            successFlg = true;

            // On failure the index is not advanced, so the caller gets back the start index with
            // successFlg set to false.
            int readIndex = readStartIndexNum;

            // BitConverter raises ArgumentNullException for a null buffer,
            // ArgumentOutOfRangeException for a bad start index and ArgumentException when fewer
            // than two bytes remain; each catch only clears successFlg.
            try
            {
                // エラー認識
                errorCode = (ErrorCode)BitConverter.ToUInt16( byteArray, readIndex );
                readIndex += 2;

            }
            catch ( ArgumentOutOfRangeException )
            {
                successFlg = false;
            }
            catch ( ArgumentNullException )
            {
                successFlg = false;
            }
            catch ( ArgumentException )
            {
                successFlg = false;
            }

            return readIndex;
        }
        /// <summary>
        ///  自インスタンスからシリアライズしたバイト配列を作る。
        /// </summary>
        /// <returns></returns>
        public override byte[] Serialize()
        {
            List<System.Byte> byteList = new List<System.Byte>();

            // エラーコード
            byteList.AddRange( BitConverter.GetBytes( (UInt16)errorCode ) );

            return byteList.ToArray();
        }


        /// <summary>
        /// 初期化(配列の中身破棄等)
        /// </summary>
        public override void Clear()
        {
            errorCode = ErrorCode.NONE;
        }
    }
}
