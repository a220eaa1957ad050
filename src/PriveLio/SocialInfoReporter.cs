/*
 * Reports leaderboard scores and achievement progress through Unity's Social API. Any value that
 * could not be sent is kept in PlayerPrefs under a sync_lb_ or sync_ac_ key. A report made while
 * signed out, or one that fails, stores the value, and a successful report deletes it. The Sync
 * methods walk the boards and achievements configured on Context.SocialPlatformBase and resend
 * each stored value through the same report methods, so they need an authenticated user.
 */
using UnityEngine;
using System;

namespace PriveLio
{
	public class SocialInfoReporter
	{
		#region LeaderBoard
		public static void ReportScore( long score, string key, Action< bool > callback = null )
		{
			Diagnostics.Debugger.Assert( !string.IsNullOrEmpty( key ), "SocialInfoReporter.ReportScore key not set" );

			var prefixKey = "sync_lb_" + key;
			// While signed out, only the latest score per board is kept because each call
			// overwrites the key: reporting 120 and then 90 offline leaves 90 to sync.
			if( Social.localUser.authenticated == false )
			{
				PlayerPrefs.SetString( prefixKey, score.ToString() );
				PlayerPrefs.Save();

				// In this path the callback is deferred one frame and always receives false.
				TaskManager.DoNextFrame(
					() =>
					{
						Platform.SafeCallback< bool >( callback, false );
					}, 1 );

				return;
			}

			Social.ReportScore( score, key, ( success ) =>
			{
				if( success )
				{
					if( PlayerPrefs.HasKey( prefixKey ) )
					{
						PlayerPrefs.DeleteKey( prefixKey );
					}
				}
				else if( !success )
				{
					PlayerPrefs.SetString( prefixKey, score.ToString() );
					PlayerPrefs.Save();
				}
				Platform.SafeCallback< bool >( callback, success );
			} );
		}

		public static void SyncLeaderBoard()
		{
			Diagnostics.Debugger.Assert( Social.localUser.authenticated, "SocialInfoReporter.SyncLeaderBoard fail : not authenticated" );
			for( var i = 0; i < Context.SocialPlatformBase.leaderboards.Length; ++i )
			{
				var boardID = Context.SocialPlatformBase.leaderboards[ i ].id;
				var prefixKey = "sync_lb_" + boardID;
				if( PlayerPrefs.HasKey( prefixKey ) )
				{
					// Scores are stored as text. The fallback reads the key as a float and
					// truncates it to long, and long.Parse throws if the text is not an integer.
					var score = long.Parse( PlayerPrefs.GetString( prefixKey, ( ( long )PlayerPrefs.GetFloat( prefixKey ) ).ToString() ) );
					// A failed resend stores the value again, so it stays queued for the next
					// sync.
					ReportScore( score, boardID, ( success ) =>
					{
						if( success )
						{
							Debug.Log( "LeaderBoard Report " + prefixKey + " Success." );
						}
						else
						{
							Debug.Log( "LeaderBoard Report " + prefixKey + " Fail." );
						}
					} );
				}
			}
		}
		#endregion

		#region Achievements
		public static void ReportProgress( float progress, string id, Action< bool > callback = null )
		{
			Diagnostics.Debugger.Assert( !string.IsNullOrEmpty( id ), "SocialInfoReporter.ReportProgress id not set" );

			var prefixKey = "sync_ac_" + id;
			if( Social.localUser.authenticated == false )
			{
				PlayerPrefs.SetFloat( prefixKey, progress );
				PlayerPrefs.Save();

				TaskManager.DoNextFrame(
					() =>
					{
						Platform.SafeCallback< bool >( callback, false );
					}, 1 );

				return;
			}


			Social.ReportProgress( id, progress, ( success ) =>
			{
				if( success )
				{
					if( PlayerPrefs.HasKey( prefixKey ) )
					{
						PlayerPrefs.DeleteKey( prefixKey );
					}
				}
				else if( !success )
				{
					PlayerPrefs.SetFloat( prefixKey, progress );
					PlayerPrefs.Save();
				}
				Platform.SafeCallback< bool >( callback, success );
			} );
		}
		public static void SyncAchievements()
		{
			Diagnostics.Debugger.Assert( Social.localUser.authenticated, "SocialInfoReporter.SyncAchievements fail : not authenticated" );
			for( var i = 0; i < Context.SocialPlatformBase.achievements.Length; ++i )
			{
				var achievementID = Context.SocialPlatformBase.achievements[ i ].id;
				var prefixKey = "sync_ac_" + achievementID;
				if( PlayerPrefs.HasKey( prefixKey ) )
				{
					// Progress is stored as a float, so it is read back directly without parsing.
					var progress = PlayerPrefs.GetFloat( prefixKey );
					ReportProgress( progress, achievementID, ( success ) =>
					{
						if( success )
						{
							Debug.Log( "Achievement Progress " + prefixKey + " Success." );
						}
						else
						{
							Debug.Log( "Achievement Progress " + prefixKey + " Fail." );
						}
					} );

				}
			}
		}
		#endregion

	}
}
