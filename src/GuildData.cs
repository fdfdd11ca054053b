/*
 * Holds one guild's name, member count, member capacity and score, plus a static ranking list
 * shared by all callers. GetRankedPlayerDataTotalNum calls ReportLoadGuildsBriefingData and
 * returns the count. That loader builds four fixed guilds, turns them into dictionaries with
 * ObjHandler, round-trips them through MiniJSON, and rebuilds each one with the dictionary
 * constructor. AcceptLoadGuildsBriefingData then slices the loaded list, so it needs a load first:
 * topGuilds is null until then.
 */
using DataTable;
using System.Collections.Generic;
using Ralmero.ObjHandler;
using Ralmero.Network.Request;
using System;

public class GuildData {

	
	protected string name = string.Empty;
	public string Name {
		get {
			return name;
		}
	}
	
	protected int memberNum;
	public int MemberNum {
		get {
			return memberNum;
		}
	}
	
	protected int maxMemberNum;
	public int MaxMemberNum {
		get {
			return maxMemberNum;
		}
	}
	
	protected int score;
	public int Score {
		get {
            return score;
		}
	}
	
    protected static List<GuildData> topGuilds;

    public static List<GuildData> TopGuilds {
        get {
            return topGuilds;
        }
    }


	public GuildData(string _name, int _memberNum, int _maxMemberNum, int _score){
		Constructor(_name, _memberNum, _maxMemberNum, _score);
	}
	/// <summary>
	/// Expects the keys name, memberNum, maxMemberNum and score; a missing key throws
	/// KeyNotFoundException, and a value Convert.ToInt32 cannot convert throws.
	/// </summary>
	public GuildData( Dictionary<string, object> _paramsDict ){
		Constructor(
			Convert.ToString(_paramsDict["name"]),
			Convert.ToInt32( _paramsDict["memberNum"] ),
			Convert.ToInt32( _paramsDict["maxMemberNum"] ),
			Convert.ToInt32( _paramsDict["score"] ) );
	}

    protected static void ReportLoadGuildsBriefingData() {
        // A new list is made on each call, so a reload replaces the ranking instead of appending
        // to it.
        topGuilds = new List<GuildData>();

        List<GuildData> tmpGuilds = new List<GuildData>();

        tmpGuilds.Add(new GuildData( "Avengers", 20,20,11229405));
        tmpGuilds.Add(new GuildData("Power Ranger", 19,20,10305125));
        tmpGuilds.Add(new GuildData("Mamamia", 37, 50, 200327) );
        tmpGuilds.Add(new GuildData("Criken", 12, 50, 173) );


        var ObjsDict    = ObjHandler.GenerateObjsDictionary( tmpGuilds.ConvertAll( ObjHandler.CastToSystemObject ) );

        var jsonStr = MiniJSON.Json.Serialize( ObjsDict );

        var responseDict = (Dictionary<string, object> ) MiniJSON.Json.Deserialize( jsonStr );
        var guildsPlayerDictList = ObjHandler.GenerateObjDictionaryList( typeof( GuildData ), responseDict );
        
        foreach( var guildDict in guildsPlayerDictList )
        {
            topGuilds.Add( new GuildData( guildDict ) );
        }
    }
    protected void Constructor(string _name, int _memberNum, int _maxMemberNum, int _score )
    {
		name            = _name;
		memberNum       = _memberNum;
		score           = _score;
		maxMemberNum    = _maxMemberNum;

    }
    
    public static List<GuildData> AcceptLoadGuildsBriefingData( int _startingIndex, int _count )
    {
        List<GuildData> acceptedGuildsBriefings = new List<GuildData>();
        
        // Reads indices _startingIndex through _startingIndex + _count - 1 with no bounds check;
        // with the four loaded guilds, start 2 and count 2 returns the last two, while start 3 and
        // count 2 throws ArgumentOutOfRangeException.
        for( int i = _startingIndex; i < _startingIndex + _count; ++i )
        {
            acceptedGuildsBriefings.Add( TopGuilds[ i ] );
        }

        return acceptedGuildsBriefings;
    }
    
    public static int GetRankedPlayerDataTotalNum()
    {
        ReportLoadGuildsBriefingData();

        return TopGuilds.Count;
    }
}
