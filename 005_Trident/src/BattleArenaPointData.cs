using System.Collections.Generic;
/// <summary>
/// ポイント報酬リスト
/// </summary>
public class BattleArenaPointData
{
	/// <summary>
	/// Every field is optional. A missing key leaves its default, which is 0, the first eClass
	/// member, or null for battleRewardList.
	/// </summary>
	public BattleArenaPointData(Dictionary<string, object> _data)
	{
		//====================================================================
		// 勝敗情報
		//--------------------------------------------------------------------
		//連勝数
		if (_data.ContainsKey("winCount"))
		{
			winCount = DataGetter.GetDictData<int>(_data, "winCount");
		}
		//報酬リスト
		if (_data.ContainsKey("battleRewardList"))
		{
			// battleRewardList stays null when the key is absent, unlike in the tutorial
			// constructor, so callers must check for null.
			battleRewardList = DataGetter.GetDictDataList<RewardData>(_data, "battleRewardList", d => new RewardData(d as Dictionary<string, object>));
		}
		//ポイント加算
		if (_data.ContainsKey("addPoint"))
		{
			addPoint = DataGetter.GetDictData<int>(_data, "addPoint");
		}
		//経験値増減
		if (_data.ContainsKey("addExp"))
		{
			addExp = DataGetter.GetDictData<int>(_data, "addExp");
		}


		//====================================================================
		// ポイント＆クラス情報
		//--------------------------------------------------------------------
		//開始時点 - 外側クラスアイコン
		if (_data.ContainsKey("firstClass"))
		{
			// Class values arrive as int and are cast to eClass without a range check.
			firstClass = (ArenaRankBadgeComponent.eClass)DataGetter.GetDictData<int>(_data, "firstClass");
		}
		//開始時点 - 内側クラスナンバー
		if (_data.ContainsKey("secondClass"))
		{
			secondClass = DataGetter.GetDictData<uint>(_data, "secondClass");
		}
		//終了時点 - 外側クラスアイコン
		if (_data.ContainsKey("afterFirstClass"))
		{
			afterFirstClass = (ArenaRankBadgeComponent.eClass)DataGetter.GetDictData<int>(_data, "afterFirstClass");
		}
		//終了時点 - 内側クラスナンバー
		if (_data.ContainsKey("afterSecondClass"))
		{
			afterSecondClass = DataGetter.GetDictData<uint>(_data, "afterSecondClass");
		}


		//ゲージ増加前(開始時点)っぽいことをやるべく、始値 - 外側クラスアイコン
		if (_data.ContainsKey("beforeStartFirstClass"))
		{
			beforeStartFirstClass = (ArenaRankBadgeComponent.eClass)DataGetter.GetDictData<int>(_data, "beforeStartFirstClass");
		}
		//ゲージ増加前(開始時点)っぽいことをやるべく、始値 - 内側クラスナンバー
		if (_data.ContainsKey("beforeStartSecondClass"))
		{
			beforeStartSecondClass = DataGetter.GetDictData<uint>(_data, "beforeStartSecondClass");
		}

		//ゲージ増加前(開始時点)っぽいことをやるべく、終値 - 外側クラスアイコン
		if (_data.ContainsKey("beforeEndFirstClass"))
		{
			beforeEndFirstClass = (ArenaRankBadgeComponent.eClass)DataGetter.GetDictData<int>(_data, "beforeEndFirstClass");
		}
		//ゲージ増加前(開始時点)っぽいことをやるべく、終値 - 内側クラスナンバー
		if (_data.ContainsKey("beforeEndSecondClass"))
		{
			beforeEndSecondClass = DataGetter.GetDictData<uint>(_data, "beforeEndSecondClass");
		}
		//ゲージ増加前(開始時点)っぽいことをやるべく、始値 - ポイント
		if (_data.ContainsKey("beforeStartPoint"))
		{
			beforeStartPoint = DataGetter.GetDictData<int>(_data, "beforeStartPoint");
		}
		//ゲージ増加前(開始時点)っぽいことをやるべく、終値 - ポイント
		if (_data.ContainsKey("beforeEndPoint"))
		{
			beforeEndPoint = DataGetter.GetDictData<int>(_data, "beforeEndPoint");
		}
		//ゲージ増加後(終了時点)っぽいことをやるべく、始値 - 外側クラスアイコン
		if (_data.ContainsKey("afterStartFirstClass"))
		{
			afterStartFirstClass = (ArenaRankBadgeComponent.eClass)DataGetter.GetDictData<int>(_data, "afterStartFirstClass");
		}
		//ゲージ増加後(終了時点)っぽいことをやるべく、始値 - 内側クラスナンバー
		if (_data.ContainsKey("afterStartSecondClass"))
		{
			afterStartSecondClass = DataGetter.GetDictData<uint>(_data, "afterStartSecondClass");
		}
		//ゲージ増加後(終了時点)っぽいことをやるべく、終値 - 外側クラスアイコン
		if (_data.ContainsKey("afterEndFirstClass"))
		{
			afterEndFirstClass = (ArenaRankBadgeComponent.eClass)DataGetter.GetDictData<int>(_data, "afterEndFirstClass");
		}
		//ゲージ増加後(終了時点)っぽいことをやるべく、終値 - 内側クラスナンバー
		if (_data.ContainsKey("afterEndSecondClass"))
		{
			afterEndSecondClass = DataGetter.GetDictData<uint>(_data, "afterEndSecondClass");
		}
		//ゲージ増加後(終了時点)っぽいことをやるべく、始値 - ポイント
		if (_data.ContainsKey("afterStartPoint"))
		{
			afterStartPoint = DataGetter.GetDictData<int>(_data, "afterStartPoint");
		}
		//ゲージ増加後(終了時点)っぽいことをやるべく、終値 - ポイント
		if (_data.ContainsKey("afterEndPoint"))
		{
			afterEndPoint = DataGetter.GetDictData<int>(_data, "afterEndPoint");
		}


		//開始時点 - 総ポイント
		if (_data.ContainsKey("beforePoint"))
		{
			beforePoint = DataGetter.GetDictData<int>(_data, "beforePoint");
		}
		//終了時点 - 総ポイント
		if (_data.ContainsKey("afterPoint"))
		{
			afterPoint = DataGetter.GetDictData<int>(_data, "afterPoint");
		}
	}

	//チュートリアルで使用する
	public BattleArenaPointData()
	{
		//=====================================
		// チュートリアル用の表示データ初期値設定
		//-------------------------------------
		//連勝数
		winCount = 1;
		//経験値更新
		addExp = 6543;
		//ポイント加算
		beforePoint = 0;
		afterPoint = 0;
		// addPoint is derived rather than given, so it must be recomputed whenever beforePoint or
		// afterPoint changes.
		addPoint = (afterPoint - beforePoint);
		//ゲージ増加前(開始時点)始値 - ポイント
		beforeStartPoint = 0;
		//ゲージ増加前(開始時点)終値 - ポイント
		beforeEndPoint = 0;
		//ゲージ増加後(終了時点)始値 - ポイント
		afterStartPoint = 0;
		//ゲージ増加後(終了時点)終値 - ポイント
		afterEndPoint = 100;
		//開始時点 - 外側クラスアイコン
		firstClass = ArenaRankBadgeComponent.eClass.Class_Training;
		//開始時点 - 内側クラスナンバー
		secondClass = 1;
		//終了時点 - 外側クラスアイコン
		afterFirstClass = ArenaRankBadgeComponent.eClass.Class_Rookie;
		//終了時点 - 内側クラスナンバー
		afterSecondClass = 3;
		//ゲージ増加前(開始時点)始値 - 外側クラスアイコン
		beforeStartFirstClass = ArenaRankBadgeComponent.eClass.Class_Training;
		//ゲージ増加前(開始時点)始値 - 内側クラスナンバー
		beforeStartSecondClass = 1;
		//ゲージ増加前(開始時点)終値 - 外側クラスアイコン
		beforeEndFirstClass = ArenaRankBadgeComponent.eClass.Class_Rookie;
		//ゲージ増加前(開始時点)終値 - 内側クラスナンバー
		beforeEndSecondClass = 3;
		//ゲージ増加後(終了時点)始値 - 外側クラスアイコン
		afterStartFirstClass = ArenaRankBadgeComponent.eClass.Class_Rookie;
		//ゲージ増加後(終了時点)終値 - 外側クラスアイコン
		afterEndFirstClass = ArenaRankBadgeComponent.eClass.Class_Rookie;
		//ゲージ増加後(終了時点)始値 - 内側クラスナンバー
		afterStartSecondClass = 3;
		//ゲージ増加後(終了時点)終値 - 内側クラスナンバー
		afterEndSecondClass = 2;
		//=====================================

		battleRewardList = new List<RewardData>();
	}
	
	
	/// <summary>
	/// 連勝数
	/// </summary>
	public int winCount { get; private set; }

	/// <summary>
	/// 報酬リスト
	/// </summary>
	public List<RewardData> battleRewardList { get; private set; }

	/// <summary>
	/// レート増減
	/// </summary>
	public int addPoint { get; private set; }

	/// <summary>
	/// 経験値増減
	/// </summary>
	public int addExp { get; private set; }

	/// <summary>
	/// 開始時点 - 外側クラスアイコン
	/// </summary>
	public ArenaRankBadgeComponent.eClass firstClass { get; private set; }
	/// <summary>
	/// 開始時点 - 内側クラスナンバー
	/// </summary>
	public uint secondClass { get; private set; }

	/// <summary>
	/// 終了時点 - 外側クラスアイコン
	/// </summary>
	public ArenaRankBadgeComponent.eClass afterFirstClass { get; private set; }
	/// <summary>
	/// 終了時点 - 内側クラスナンバー
	/// </summary>
	public uint afterSecondClass { get; private set; }

	/// <summary>
	/// ゲージ増加前(開始時点)っぽいことをやるべく、始値 - 外側クラスアイコン
	/// </summary>
	public ArenaRankBadgeComponent.eClass beforeStartFirstClass { get; private set; }
	/// <summary>
	/// ゲージ増加前(開始時点)っぽいことをやるべく、始値 - 内側クラスナンバー
	/// </summary>
	public uint beforeStartSecondClass { get; private set; }
	/// <summary>
	/// ゲージ増加前(開始時点)っぽいことをやるべく、終値 - 外側クラスアイコン
	/// </summary>
	public ArenaRankBadgeComponent.eClass beforeEndFirstClass { get; private set; }
	/// <summary>
	/// ゲージ増加前(開始時点)っぽいことをやるべく、終値 - 内側クラスナンバー
	/// </summary>
	public uint beforeEndSecondClass { get; private set; }
	/// <summary>
	/// ゲージ増加前(開始時点)っぽいことをやるべく、始値 - ポイント
	/// </summary>
	public int beforeStartPoint { get; private set; }
	/// <summary>
	/// ゲージ増加前(開始時点)っぽいことをやるべく、終値 - ポイント
	/// </summary>
	public int beforeEndPoint { get; private set; }

	/// <summary>
	/// ゲージ増加後(終了時点)っぽいことをやるべく、始値 - 外側クラスアイコン
	/// </summary>
	public ArenaRankBadgeComponent.eClass afterStartFirstClass { get; private set; }
	/// <summary>
	/// ゲージ増加後(終了時点)っぽいことをやるべく、始値 - 内側クラスナンバー
	/// </summary>
	public uint afterStartSecondClass { get; private set; }
	/// <summary>
	/// ゲージ増加後(終了時点)っぽいことをやるべく、終値 - 外側クラスアイコン
	/// </summary>
	public ArenaRankBadgeComponent.eClass afterEndFirstClass { get; private set; }
	/// <summary>
	/// ゲージ増加後(終了時点)っぽいことをやるべく、終値 - 内側クラスナンバー
	/// </summary>
	public uint afterEndSecondClass { get; private set; }
	/// <summary>
	/// ゲージ増加後(終了時点)っぽいことをやるべく、始値 - ポイント
	/// </summary>
	public int afterStartPoint { get; private set; }
	/// <summary>
	/// ゲージ増加後(終了時点)っぽいことをやるべく、終値 - ポイント
	/// </summary>
	public int afterEndPoint { get; private set; }

	/// <summary>
	/// 開始時点 - 総ポイント
	/// </summary>
	public int beforePoint { get; private set; }
	/// <summary>
	/// 終了時点 - 総ポイント
	/// </summary>
	public int afterPoint { get; private set; }

	//=============================================================================
	//=============================================================================
	/// <summary>
	/// チュートリアル報酬　初期化
	/// </summary>
	public void SetTutorialPointData()
	{
		//ポイント加算
		beforePoint = 0;
		// beforePoint is 0 and afterPoint is 30, so addPoint is 30 and the first gauge stage runs
		// from 0 to 30.
		afterPoint = 30;
		addPoint = (afterPoint - beforePoint);

		beforeStartPoint = 0;
		beforeEndPoint = 30;
	}
	/// <summary>
	/// チュートリアル報酬　終了後初期化
	/// </summary>
	public void ResetTutorialPointData()
	{
		// This clears only the totals and addPoint, leaving the gauge values set by
		// SetTutorialPointData in place.
		beforePoint = 0;
		afterPoint = 0;
		addPoint = 0;
	}
}
