/*
 * Keeps a running count in milliseconds for each team, with one CountTeam entry per team id.
 * Countup adds time to a team and marks it hit. CollisionClear drops every hit mark, and
 * CountClear zeroes the count of each team left unmarked. For a team's count to reset once it
 * stops being hit, CollisionClear has to run before a round's Countup calls and CountClear after
 * them. Entries are zeroed but never removed from the list. The shared ActivateBaseData base
 * writes and reads no bytes.
 */
using System.Linq;
using ASClientOperations.Room.Game.Base;
using System.Collections.Generic;
using ASClientOperations.Room.Event;

namespace ASClientOperations.Room.Game.Base
{
      /// <summary>
      /// チームカウント情報
      /// </summary>
       public class ActivateTeamCount : ActivateBaseData
       {
        //カウント状態を持つチーム一覧
        public List<CountTeam> mCountList;      //!カウントチームリスト

        public int mCountEnd;     //!カウント終了時間

        //コンストラクタ
        public ActivateTeamCount()
        {
            mCountList = new List<CountTeam>();
        }

        /// <summary>
        /// Finds the team by a linear search on team id. An existing entry gains countMs, so 100
        /// plus 16 gives 116. A team not yet listed is appended with countMs as its starting value.
        /// Both paths set isHit.
        /// </summary>
        public void Countup(TeamCtrl team, int countMs)
        {
            for (int i = 0; i < mCountList.Count; i++)
            {
                if (mCountList[i].teamId == team.TeamId)
                {
                    mCountList[i].countMs += countMs;
                    mCountList[i].isHit = true;
                    return;
                }
            }

            mCountList.Add(new CountTeam 
                {
                teamId = team.TeamId,
                countMs = countMs,
                isHit = true
            }
            );
        }

        public void CollisionClear()
        {
            for (int i = 0; i < mCountList.Count; i++)
            {
                mCountList[i].isHit = false;
            }
        }

        /// <summary>
        /// Only entries whose isHit is false lose their time, so teams counted since the last
        /// CollisionClear keep accumulating.
        /// </summary>
        public void CountClear() 
        {
            for (int i = 0; i < mCountList.Count; i++)
            {
                if (mCountList[i].isHit == false)
                {
                    mCountList[i].countMs = 0;
                }
            }
        }
       }

           public class CountTeam
           {
           		public ulong teamId;      //!<チームID
           		public int countMs;                //!<カウント
           		public bool isHit;                //!<ヒットしたかどうか
           }



   	         /// <summary>
   	         /// アクティベート情報の基底クラス
   	         /// </summary>
   	         public class ActivateBaseData : CommunicationSerializer
   	         {
			#region CommunicationSerializer メンバー

	        /// <summary>
	        /// バイト配列からデシリアライズ.
            /// </summary>
            /// <param name="byteArray">バイト配列</param>
            /// <param name="readStartIndexNum">バイト配列の読み込み開始位置</param>
            /// <param name="successFlg">成功フラグ</param>
            /// <returns>設定した最後の位置</returns>
	        public override int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
	        {
                // Carries no payload. It reports success and returns the start index unchanged, so
                // the caller continues reading at the same byte, just as Serialize contributes an
                // empty array.
                successFlg = true;
                return readStartIndexNum;

	        }

		        
	        /// <summary>
	        /// シリアライズ
            /// </summary>
            /// <returns>シリアライズしたバイト配列</returns>
	        public override byte[] Serialize()
	        {
	            return new List<byte>().ToArray();
	        }
			#endregion CommunicationSerializer メンバー
		}

}
