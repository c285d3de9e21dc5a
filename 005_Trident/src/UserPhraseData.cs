/*
 * Holds a user's fixed phrases as Phrase objects, each recording whether its text names a stamp.
 * The constructor reads numbered phrase keys, and UserPharaseDataUpData replaces one phrase by
 * copying the list into UpDateList, swapping the entry there and copying it back.
 */
using System.Collections.Generic;

// 定型文用クラス

public class UserPhraseData : BaseData
{
	public class Phrase
	{
		internal Phrase( string rawText )
		{
			Text = rawText;
			// IsStamp counts the phrase as a stamp when this number is 0 or more.
			StampNo = TorokkoUtil.GetStampNo( Text, string.Empty );
		}

		public string Text{ get; private set; }
		public int StampNo{ get; private set; }
		public bool IsStamp() {return StampNo >= 0; }
	}

	public UserPhraseData( Dictionary<string, object> data )
	{
		List.Clear();
		// Runs once per dictionary entry with keys numbered from 1, e.g. three entries read
		// phrase1 to phrase3.
		for ( int i = 1; i <= data.Count; ++i ) {
			string str = DataGetter.GetDictData<string>( data , string.Format( "phrase{0}",i ), false );
			List.Add( new Phrase( str ) );
		}
	}

	private List<UserPhraseData.Phrase> mPhraseList = new List<Phrase>();
	/// <summary>
	/// Public scratch list; after an update it holds the same Phrase objects as List.
	/// </summary>
	public List<UserPhraseData.Phrase> UpDateList = new List<Phrase> ();


	public List<Phrase> List { get { return mPhraseList; } }

	public void UserPharaseDataUpData( int _index,string _data )
	{
		UpDateList.Clear ();
		for (int ii = 0; List.Count > ii; ii++) {
			UpDateList.Add (List [ii]);
		}
		// _index must lie inside the current list, or the indexer throws
		// ArgumentOutOfRangeException.
		UpDateList [_index] = new Phrase (_data);

		List.Clear ();
		for (int ii = 0; UpDateList.Count > ii; ii++) {
			List.Add (UpDateList [ii]);
		}
	}
}
