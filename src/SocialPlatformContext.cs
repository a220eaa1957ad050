/*
 * A MonoBehaviour that holds the game's achievement and leaderboard definitions and sets up the
 * social platform. Awake registers it as Context.SocialPlatformBase and activates Game Center or
 * Google Play Games according to the platform field. It then signs in automatically if the last
 * sign-in succeeded. Definitions are turned lazily into Unity AchievementDescription and
 * Leaderboard objects, and IDs are mapped to Google keys and back. A successful Authenticate sends
 * the player's Google Play stats to the event log one frame later.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;
using System;
using PriveLio;

public class SocialPlatformContext : MonoBehaviour
{
    
	public enum PlatformID
	{
		PlayerPrefs = 0,

		AppleGameCenter,
		Facebook,
		AmazonGameCircle,
		GooglePlayGames,
	}

	[Serializable]
	public class SeAchievementDescription
	{
		public string			id;
		public string			title;
		public string			unAchievedDesc;
		
		public string			achievedDesc;
		public bool				hidden;
		public int				points;
		public Texture2D		icon;
		public string			googleKey;

		public AchievementDescription Create()
		{
			return new AchievementDescription( id, title, icon, achievedDesc, unAchievedDesc, hidden, points );
		}
	}

	[Serializable]
	public class SeLeaderboard
	{
		public string			id;
		public Texture2D		icon;

		public string			title;
		public string			scoreSuffix_single;
		public string			scoreSuffix_plural;
		public string			googleKey;
		
		public Leaderboard Create()
		{
			Leaderboard lb = new Leaderboard();
			lb.id = this.id;
			lb.SetTitle( title );
			return lb;
		}
	}

	public PlatformID					platform;

    /// <summary>
    /// google play game service 저장 게임 사용여부
    /// </summary>
	public bool							GpgsEnableSavedGames = false;
	public bool							GpgsRequireGooglePlus = false;
    /// <summary>
    /// Stores whether the last sign-in succeeded as 1 or 0 in PlayerPrefs. Both sign-in paths
    /// overwrite it with the result, and UnAuthenticate clears it.
    /// </summary>
    static public bool AutoSocialAuth
    {
        get { return PlayerPrefs.GetInt( "AutoSocialAuth", 0 ) == 1; }
        set { PlayerPrefs.SetInt( "AutoSocialAuth", ( value ) ? 1 : 0 ); }
    }

	public SeAchievementDescription[]	achievements;
	public SeLeaderboard[]				leaderboards;

	List< Leaderboard >					_leaderboards;
	List< AchievementDescription >		_achievements;

	public void OnAppVersionChanged( string[] parms )
	{	
		
	}


	void Awake()
	{
		PriveLio.Diagnostics.Debugger.Log( "SocialPlatformContext.Awake" );

		// Set before Activate, so Context.SocialPlatformBase is already in place when any sign-in
		// callback runs.
		Context.SocialPlatformBase = this;

		Activate();
	}

	void Activate()
	{
        switch( platform )
		{
        case PlatformID.AppleGameCenter:
			{
				UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowDefaultAchievementCompletionBanner( true );
			}
			break;
        case PlatformID.GooglePlayGames:
			{
                var builder = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder();
				if( GpgsEnableSavedGames )
				{
					builder.EnableSavedGames();
				}
				
				var config = builder.Build();
				GooglePlayGames.PlayGamesPlatform.InitializeInstance( config );
				GooglePlayGames.PlayGamesPlatform.Activate();
			}
			break;
        // Other platforms, including PlayerPrefs, only assert here and do not change
        // Social.Active.
        default: PriveLio.Diagnostics.Debugger.Assert( false, "SocialPlatformContext.Activate call for " + platform.ToString() ); break;
		}

		PriveLio.Diagnostics.Debugger.Assert( Social.Active != null, "SocialPlatformContext.Activate : Social.Active is null" );

        
        // Signs in silently only when the previous result was success. A failure stores false, so
        // automatic sign-in stops until Authenticate succeeds again.
        if( AutoSocialAuth == true )
        {
            Social.localUser.Authenticate( ( success ) =>
            {
				PriveLio.Diagnostics.Debugger.Log( "SocialPlatformContext.Authenticate on Activate : " + success );
                AutoSocialAuth = success;
            } );
		}
	}

	/// <summary>
	/// Builds the list once from the serialized array; later changes to the array are not picked
	/// up.
	/// </summary>
	public List< AchievementDescription > GetAchievementDescription()
	{
		if( _achievements == null )
		{
			_achievements = new List< AchievementDescription >();
			for( int i = 0 ; i < achievements.Length ; ++i )
			{
				_achievements.Add( achievements[ i ].Create() );
			}
		}
		return _achievements;
	}
	/// <summary>
	/// Searches the cached list and returns the first description with a matching id, or null.
	/// </summary>
	public AchievementDescription GetAchievementDescription( string id )
	{
		GetAchievementDescription();
		foreach( var ad in _achievements )
		{
			if( ad.id == id )
				return ad;
		}
		return null;
	}

	public List< Leaderboard > GetLeaderboards()
	{
		if( _leaderboards == null )
		{
			_leaderboards = new List< Leaderboard >();
			for( int i = 0 ; i < leaderboards.Length ; ++i )
			{
				_leaderboards.Add( leaderboards[ i ].Create() );
			}
		}
		return _leaderboards;
	}
	/// <summary>
	/// Reads _leaderboards without building it, so GetLeaderboards must have run first; otherwise
	/// the null field throws NullReferenceException.
	/// </summary>
	public Leaderboard GetBoardByID( string lbid )
	{
		for( int j = 0; j < _leaderboards.Count; ++j )
		{
			if( _leaderboards[ j ].id == lbid )
			{
				return _leaderboards[ j ];
			}
		}
		return null;
	}
	/// <summary>
	/// Returns the first matching index, or 0 when nothing matches. Like GetBoardByID, it needs
	/// GetLeaderboards to have run first.
	/// </summary>
	public int GetBoardIndexByID( string lbid )
	{
		for( int j = 0; j < _leaderboards.Count; ++j )
		{
			if( _leaderboards[ j ].id == lbid )
			{
				return j;
			}
		}
		return 0;
	}
	/// <summary>
	/// An index outside the list returns null instead of throwing.
	/// </summary>
	public Leaderboard GetBoardByIndex( int index )
	{
		if( index < 0 || index >= _leaderboards.Count )
			return null;
		
		return _leaderboards[ index ];
	}

	public string GetSocialKey( string key )
	{
		return ToGooglePlayGamesKey( key );
	}

	/// <summary>
	/// Achievements are searched before leaderboards, so an ID used by both resolves to the
	/// achievement's key; an unknown ID gives null.
	/// </summary>
	public string ToGooglePlayGamesKey( string ID )
	{
		for( int i = 0 ; i < achievements.Length ; ++i )
		{
			if( achievements[ i ].id == ID )
				return achievements[ i ].googleKey;
		}
		for( int i = 0 ; i < leaderboards.Length ; ++i )
		{
			if( leaderboards[ i ].id == ID )
				return leaderboards[ i ].googleKey;
		}	
		return null;
	}
	/// <summary>
	/// The reverse lookup, with the same order: an achievement match wins over a leaderboard match,
	/// and no match gives null.
	/// </summary>
	public string ToGooglePlayGamesID( string key )
	{
		for( int i = 0 ; i < achievements.Length ; ++i )
		{
			if( achievements[ i ].googleKey == key )
				return achievements[ i ].id;
		}
		for( int i = 0 ; i < leaderboards.Length ; ++i )
		{
			if( leaderboards[ i ].googleKey == key )
				return leaderboards[ i ].id;
		}
		return null;
	}
	public bool Authenticated
	{
		get
		{
			return Social.localUser.authenticated;
		}
	}

	/// <summary>
	/// The caller's callback runs before the stats request is scheduled, and stats are sent one
	/// frame later, only after a successful sign-in.
	/// </summary>
	public void Authenticate( Action< bool > callback )
	{
		Platform.SetRecoverPoint( "social" ); 

        Social.localUser.Authenticate( ( success ) =>
        {
			PriveLio.Diagnostics.Debugger.Log( "SocialPlatformContext.Authenticate : " + success );
            AutoSocialAuth = success;

			Platform.SafeCallback( callback, success );
			if( success == true )
			{
				TaskManager.DoNextFrame( () =>
				{
					SendPlayerStatData();
				}, 1 );
			}
		} );
	}

	/// <summary>
	/// Clears the automatic sign-in flag, then signs out of the Google Play Games instance.
	/// </summary>
	public void UnAuthenticate()
	{
		AutoSocialAuth = false;
		GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
	}

	public void ShowAchievementsUI()
	{
		Platform.SetRecoverPoint( "social" );
		Social.ShowAchievementsUI();
	}

	public void ShowLeaderboardUI()
	{
		Platform.SetRecoverPoint( "social" );
		Social.ShowLeaderboardUI();
	}

    void SendPlayerStatData()
    {
        // The cast to PlayGamesLocalUser below requires Google Play Games to be the active
        // platform; with any other local user type it throws InvalidCastException.
        PriveLio.Diagnostics.Debugger.Assert( Social.localUser.authenticated, "SocialPlatformContext.SendPlayerStatData : GooglePlayService Not Authenticated" );
        
        ( ( GooglePlayGames.PlayGamesLocalUser )Social.localUser ).GetStats( ( GooglePlayGames.BasicApi.CommonStatusCodes rc, GooglePlayGames.BasicApi.PlayerStats stats ) => {
            // Accepts status codes whose enum value is at or below Success, and only when
            // stats.Valid is true. The seven fields are joined with | in a fixed order, for
            // example 12.5|0.1|3|0|40|0.6|0.2.
            if( rc <= GooglePlayGames.BasicApi.CommonStatusCodes.Success && stats.Valid == true )
            {
				var arg = (
                    stats.AvgSessonLength
                  + "|" + stats.ChurnProbability
                  + "|" + stats.DaysSinceLastPlayed
                  + "|" + stats.NumberOfPurchases
                  + "|" + stats.NumberOfSessions
                  + "|" + stats.SessPercentile
                  + "|" + stats.SpendPercentile 
                );
                DWATTHelper.logEvent( "PLAYER_STAT" , Social.localUser.id, arg );

                Debug.Log( "SocialPlatformContext.SendPlayerStatData : " + arg );
            }
            else
            {
                Debug.Log( "SocialPlatformContext.SendPlayerStatData : Fail" );
            }
        }
        );
    }
}
