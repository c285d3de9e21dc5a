/*
 * Popup announcing unlocked content with an icon, a heading and a list of names. One Initialize
 * builds one line per map id from master data, and the other takes the sprite and a ready-made
 * names string. Cancel is disabled, and the tap-to-next hint appears only after the show
 * animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Text;
using UnityUI;

public class DungeonUnlockView : BasePopupView 
{
	[SerializeField] private AlphaSplitImage m_imgDungeonIcon = null;
	[SerializeField] private Text m_txtTopText = null;
	[SerializeField] private Text m_txtMapName = null;
	[SerializeField] private GameObject m_TapToNextTextObject = null;

	public void Initialize(AlphaSplitAtlas _atlas, string _spriteName, uint[] _mapIds) 
	{
		this.m_imgDungeonIcon.Atlas = _atlas;
		this.m_imgDungeonIcon.SetSprite(_spriteName);

		this.m_txtTopText.text = TextGetter.Get("DungeonList_UnlockTopText");

		StringBuilder sb = new StringBuilder();
		if(_mapIds != null)
		{
			for(int i = 0; i < _mapIds.Length; i++)
			{
				// Looks up the map, then its dungeon kind in master data. Tutorial maps show a
				// training label instead of the dungeon name, followed by a separator and the
				// difficulty label.
				MasterMap.MasterMapData mapData = MasterMap.Get(_mapIds[i].ToString());
				MasterDungeonSymbol.MasterDungeonSymbolData dungeonData = MasterDungeonSymbol.Get(mapData.dungeonKind.ToString());

				if (TorokkoUtil.IsTutorialMap(_mapIds[i])) {
					sb.Append(TextGetter.Get("Dungeon_Detail_Training"));
				} else {
					sb.Append(dungeonData.name);
				}

				sb.Append("　");
				sb.Append(mapData.mapNameDifficulty);
				sb.Append("\r\n");
			}
		}

		// Trailing line breaks are trimmed. Null or empty ids give an empty string.
		string str = sb.ToString().TrimEnd('\r', '\n');

		this.m_txtMapName.text = str;


	}
	public void Initialize( string _spriteName, string mapNames = "")
	{
		// Unlike the other overload, this one does not set an atlas, so the sprite is taken from
		// whatever atlas the image already has.
		m_imgDungeonIcon.SetSprite(_spriteName);
		m_txtTopText.text = "新しいモードが解放されました";

		m_txtMapName.text = mapNames;
	}

	public override void OnClickClose()
	{
		base.OnClickClose();
	}

	public override void OnPreShow()
	{
		SetCancelable(false);
		this.m_TapToNextTextObject.SetActive( false );
	}

	public override void OnPostShow()
	{
		this.m_TapToNextTextObject.SetActive( true );
	}

	public override void OnPreClose()
	{

	}

	public override void OnPostClose()
	{

	}
}
