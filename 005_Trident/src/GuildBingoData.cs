/*
 * Holds one bingo grid entry read from a string-keyed dictionary through DataGetter: user, grid
 * number, lucky flag, display status, name and icon.
 */
using System.Collections.Generic;

public class GuildBingoData
{
    public ulong userId { get; private set; }
    public ushort gridNo { get; private set; }
    public bool isLucky { get; private set; }
    public ushort displayStatus { get; private set; }
    public string userName { get; private set; }
    public uint iconId { get; private set; }

    public GuildBingoData( Dictionary<string, object> data, bool _result = false )
    {
        userId = DataGetter.GetDictData<ulong>( data, "userId" );
        gridNo = DataGetter.GetDictData<ushort>( data, "gridNo" );
        // Only a luckyFlag of exactly 1 gives true; 0 or any other value gives false.
        isLucky = DataGetter.GetDictData<int>( data, "luckyFlag" ) == 1 ? true : false;
        displayStatus = DataGetter.GetDictData<ushort>( data, "displayStatus" );
        userName = DataGetter.GetDictData<string>( data, "name" );
        iconId = DataGetter.GetDictData<uint>( data, "iconId" );
        // With _result set, a displayStatus of 2 becomes 1; every other status, and every status
        // when _result is false, is kept as read.
        if ( _result && displayStatus == 2 ) displayStatus = 1;
    }
}
