/*
 * Loads the ability table from a JSON array of objects and stores each entry keyed by its
 * abilityId as text. It then links entries of the same group into a level chain through
 * nextAbilityId and prevAbilityId. MasterBase handles loading, state and lookups, and calls
 * makeFullPath and onParse. Each entry also works out its icon name when it is constructed, taking
 * it from an effect group where one is registered.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>突要素のデータ</summary>
public class MasterAbility : MasterBase<MasterAbility, MasterAbility.MasterAbilityData>
{
	public MasterAbility() { }

	protected override string makeFullPath(string fileName)
	{
		return PathConst.MST_DATA_PATH + fileName;
	}

	protected override bool onParse(string strJson)
	{
		var arrayData = CLMiniJSON.Json.Deserialize(strJson) as List<object>;

		// Dictionary.Add throws on a repeated abilityId; the MasterBase loader flags
		// ERROR_INVALID_DATA, clears the table and rethrows.
		for (int i = 0; i < arrayData.Count; i++)
		{
			Dictionary<string, object> dict = arrayData[i] as Dictionary<string, object>;

			MasterAbilityData data = new MasterAbilityData(dict);

			m_Dic.Add(data.abilityId.ToString(), data);
		}

		// 各突にnextとprevのデータを設定
		List<MasterAbilityData> abilityList = m_Dic.Values.ToList();
		// For each grouped entry, every entry is scanned for a same-group neighbour one level up
		// and one level down. For example, group 3 with levels 1, 2 and 3 gives level 2 a prev of
		// level 1's id and a next of level 3's id. The ends of a chain keep 0 in the missing link,
		// and their scan runs the whole list because the break needs both links.
		for (int i = 0; i < abilityList.Count; i++)
		{
			// レベルのない突の場合、処理を飛ばす
			if (abilityList[i].groupId == 0) continue;

			bool complete_next = false;
			bool complete_prev = false;

			for (int j = 0; j < abilityList.Count; j++)
			{
				// 自分よりも一つ高いレベルの突かチェック
				if(abilityList[i].groupId == abilityList[j].groupId
					&& abilityList[i].level + 1 == abilityList[j].level)
				{
					abilityList[i].nextAbilityId = abilityList[j].abilityId;
					complete_next = true;
				}
				// 自分よりも一つ低いレベルの突かチェック
				if(abilityList[i].groupId == abilityList[j].groupId
					&& abilityList[i].level - 1 == abilityList[j].level)
				{
					abilityList[i].prevAbilityId = abilityList[j].abilityId;
					complete_prev = true;
				}
				// 必要なデータが見つかり次第終了
				if(complete_next && complete_prev){
					break;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Row of the ability table: the read-only fields come from one JSON object, next/prev are
	/// filled later by onParse, and iconName is resolved here in the constructor.
	/// </summary>
	public class MasterAbilityData
	{
		public uint abilityId { get; private set; }			// 突ID
		public uint groupId { get; private set; }			// グループID
		public uint level { get; private set; }				// 突レベル
		public string name { get; private set; }			// 突の名称
		public string description { get; private set; }		// 突の説明
		public bool showTeamFlag { get; private set; }		// チームが変わったことを明示するマークを頭上に出すか
		public uint nextAbilityId { get; set; }				// 次の突ID
		public uint prevAbilityId { get; set; }				// 一コ前の突ID
		public string iconName { get; set; }				// 突アイコンの名前

		public MasterAbilityData(Dictionary<string, object> dic)
		{
			this.abilityId		= DataGetter.GetDictData<uint>(dic, "abilityId");
			this.groupId		= DataGetter.GetDictData<uint>(dic, "groupId");
			this.level			= DataGetter.GetDictData<uint>(dic, "level");
			this.name			= DataGetter.GetDictData<string>(dic, "name");
			this.description	= DataGetter.GetDictData<string>(dic, "description");
			// Only a stored value of exactly 1 counts as true; any other number is false.
			this.showTeamFlag	= DataGetter.GetDictData<uint>(dic, "showTeamFlag") == 1 ? true : false;

			// エフェクトグループが設定された突の場合
			if( TorokkoConst.ABILITY_EFFECT_DICT.ContainsKey( this.abilityId ) )
			{
				// エフェクトグループから、突に表示するアイコンを取得する
				System.Type t = System.Type.GetType( string.Format("EffectGroup{0:000000}",(uint)TorokkoConst.ABILITY_EFFECT_DICT[ this.abilityId ]));
				// The type name is "EffectGroup" plus the registered number padded to six digits,
				// so 12 gives EffectGroup000012. Creating it needs a parameterless constructor,
				// and the cast throws if the type is not a BaseEffectGroupAction.
				System.Object effectGroup = System.Activator.CreateInstance(t);
				BaseEffectGroupAction effectGroupAction = (BaseEffectGroupAction)effectGroup;

				// エフェクトグループに突アイコンが設定されていなければ、突のIDに設定されたアイコンを使用する
				if (effectGroupAction != null) {
					this.iconName = effectGroupAction.iconName; 				// 突のアイコン
				} else {
					this.iconName	= TorokkoUtil.GetAbilityIconSpriteName(this.abilityId);				// 突のアイコン
				}
			}
			// エフェクトグループが設定されていない突の場合、突のIDに設定されたアイコンを使用する
			else
			{
				this.iconName	= TorokkoUtil.GetAbilityIconSpriteName(this.abilityId);				// 突のアイコン
			}
		}
	}
}
