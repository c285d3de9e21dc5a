using UnityEngine;

public class GuildScene : BaseScene
{
    public BaseMenu[] menuPrefabList = new BaseMenu[]{};

    protected override void OnStart()
    {
        TorokkoSound.PlayBgm( eBgmType.Guild );
        MenuManager.SetBackground( (uint)MenuManager.canvasId.GUILD, true );
    }
    protected override void OnUpdate() {}

    protected override void OnCustomDestroy()
    {
        MenuManager.SetBackground( (uint)MenuManager.canvasId.DELETE );
    }

    public override void SetTopScreen( int screenNo )
    {
        // ROOT has no screen of its own here, so it opens the guild screen instead.
        if ( screenNo == (int)eScreens.ROOT ) screenNo = (int)eScreens.GUILD;
        m_CurrentMenu = SetScreen( screenNo );
        m_CurrentMenu.gameObject.SetActive( true );
        m_CurrentMenu.InitializeEnable();
    }

    /// <summary>
    /// Only the last two digits choose the prefab: 2305 gives offset 305 and menuNo 5. A screenNo
    /// already loaded returns its screen, because Dictionary.Add throws on a duplicate key.
    /// </summary>
    protected override BaseMenu SetScreen( int screenNo )
    {
        int offset = screenNo % 1000;
        int fraction = offset / 100;
        int menuNo = offset % 100;

        if ( m_LoadedMenuDict.ContainsKey( screenNo ) ) return m_LoadedMenuDict[ screenNo ];
            var obj = CreateScreen( menuPrefabList[ menuNo ] );
            m_LoadedMenuDict.Add( screenNo, obj );
        return obj;
    }
}
