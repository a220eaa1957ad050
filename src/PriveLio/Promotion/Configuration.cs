/*
 * Builds the ad configuration from two bundled Unity resources: the order list comes from the
 * "adconfig.android" JSON text asset, and the interstitial zone list from "InterstitialZone".
 * GetConfig first parses the orders and then loads the zones, so both arrays are filled before
 * lookups run. Parse failures are logged with line and column and leave the affected field null.
 * Callers can use Validate to check the result and then query orders by ad type and network, or
 * zones by name and enter/exit condition.
 */
using System.Collections.Generic;
using UnityEngine;
using PriveLio.Diagnostics;
using JsonFx.Json;

namespace PriveLio.Promotion
{
	public class Configuration 
	{
		const string CONFIGURATION_URL = "https://api.adconfig.example/api/ad_manager3.php";
		const int ADMANAGER_VERSION = 3;
		const int DEFAULT_INTERVAL = 100;

		//-----------------------------------------------------------------------
		public Order[] order;

		/// <summary>
		/// Excluded from JSON serialization; it is filled separately by UpdateZoneList.
		/// </summary>
		[JsonIgnore]
		public List<InterstitialZone> zoneList;
		//-----------------------------------------------------------------------
		InterstitialZone defaultZone = new InterstitialZone();
		public Configuration()
		{
		}
		//-----------------------------------------------------------------------
		void UpdateZoneList()
		{
			var textAsset = Resources.Load("InterstitialZone") as TextAsset;

			// A missing or empty asset returns early and leaves zoneList null, which Validate then
			// reports.
			if (textAsset == null || string.IsNullOrEmpty( textAsset.text))
			{
				Debugger.Assert(false, "Configuration.LoadZoneList zonelist is null or empty!!");
				return;
			}
			try
			{
				var allZoneArray = JsonReader.Deserialize<InterstitialZone[]>(textAsset.text);

				if (allZoneArray == null || allZoneArray.Length == 0)
				{
					Debugger.Assert(false, "Configuration.LoadZoneList zone is null or empty!!");
					return;
				}


				// Copies the array into a list; zones keep their file order, which decides the
				// first match in the lookups below.
				zoneList = new List<InterstitialZone>( allZoneArray);
			}
			catch (JsonDeserializationException ex)
			{
				int line, col;
				// Converts the exception position into a line and column of the source text for
				// the log message.
				ex.GetLineAndColumn(textAsset.text, out line, out col);
				Debugger.LogError("AdManager.LoadFromJson JsonDeserializationException : " + ex.Message + " on Line:" + line + "  Col:" + col);
			}

		}
		static string ResourceJson
		{
			get
			{
				var resourceName = "adconfig";

				// The suffix is fixed, so the only asset ever loaded is "adconfig.android".
				resourceName += ".android";
							
				var textAsset = Resources.Load(resourceName) as TextAsset;
				
				if (textAsset == null)
				{
					Debugger.LogError("adconfig not found : " + resourceName );
					return null;
				}
				return textAsset.text;
				
			}
		}
		//-----------------------------------------------------------------------
		public static Configuration GetConfig( ) 
		{

			var config = Configuration.LoadFromJson( ResourceJson );
			
			if (config == null)
			{
				return null;
			}
			// Zones are loaded after the orders have been parsed.
			config.UpdateZoneList();
			
			
			return config;
		}
		//-------------------------------------------------------------------------------
		public static Configuration LoadFromJson(string json)
		{
			Configuration config = new Configuration();

			// On a parse error the exception is caught and the returned instance keeps order null
			// rather than the method returning null.
			try
			{
				config.order = JsonReader.Deserialize<Order[]>(json);
			}
			catch (JsonDeserializationException ex)
			{
				int line, col;
				ex.GetLineAndColumn(json, out line, out col);
				Debugger.LogError("AdManager.LoadFromJson JsonDeserializationException : " + ex.Message + " on Line:" + line + "  Col:" + col);
			}

			return config ;
		}
		//-----------------------------------------------------------------------
		public bool IsMatchCondition( string zoneName,  bool isEnter  )
		{

			var condition = isEnter ? InterstitialZone.WHEN.ZONE_ENTER : InterstitialZone.WHEN.ZONE_EXIT;
			
			// Requires zoneList to be set; it is filled only when UpdateZoneList succeeded.
			foreach( var zone in zoneList )
			{			
				if ( zone.IsStatusMatch( zoneName, condition ) )
				{
					return true;	
				}
			}

			return false;
		}
		//-----------------------------------------------------------------------
		public InterstitialZone GetZoneByCondition(string zone, bool isEnter)
		{
			var condition = isEnter ? InterstitialZone.WHEN.ZONE_ENTER : InterstitialZone.WHEN.ZONE_EXIT;
			
			bool existMatchingZone = false;
			foreach(var z in zoneList )
			{
				// 어딘가 매칭되는 존이 일단 있는지보고,
				if ( z.Name == zone )
				{
					existMatchingZone = true;
				}

				// 매칭되는 존 찾기
				if ( z.IsStatusMatch( zone, condition ))
				{
					// Returns the first zone in list order that matches both name and condition.
					// It returns null when none match, even if a zone has the same name but the
					// other condition.
					return z;
				}
			}

			return null;
		}
		
		//-----------------------------------------------------------------------
		public List<Order> GetOrdersByFilter(AdManagerV3.AdType typeFilter, string networkFilter = null)
		{
			var result = new List<Order>();
			
			foreach (var entry in order)
			{
				if (entry.adType == typeFilter)
				{
					// A null networkFilter accepts any network. For example, with orders
					// [BANNER/admob, BANNER/adx, INTERSTITIAL/admob], the filter BANNER gives two
					// entries, BANNER with "adx" gives one, and VIDEO gives none.
					if (networkFilter == null || entry.adNetwork == networkFilter)
					{
						result.Add(entry);
					}
					
				}
			}

			// Returns null rather than an empty list when nothing matches, so callers must check
			// for null.
			if (result.Count == 0)
			{
				return null;
			}

			return result;
		}
		public string Validate()
		{
			// Checks run in order and return the first error string; "success" is returned only
			// when every check passes.
			if (zoneList == null) return "Error: zoneList is null";
			if (order == null) return "Error: order is null";

			bool hasAdmobBanner = false;
			bool hasAdmobInterstitial = false;
			
			foreach (var entry in order)
			{
				if (entry.adType == AdManagerV3.AdType.BANNER )
				{
					if (entry.adNetwork == "admob")
					{
						hasAdmobBanner = true;
					}
				}
				if (entry.adType == AdManagerV3.AdType.INTERSTITIAL )
				{
					if (entry.adNetwork == "admob")
					{
						hasAdmobInterstitial = true;
					}
				}

				if (entry.adType == AdManagerV3.AdType.VIDEO || entry.adType == AdManagerV3.AdType.INTERSTITIAL)
				{
					if (entry.adNetwork == "admob")
					{
						// Admob video and interstitial entries need a placementID that is neither
						// empty nor "none". The first such entry found stops validation.
						if (entry.placementID == string.Empty || entry.placementID=="none")
						{
							return "Error: vungle placementID invalide!";
						}
					}
				}
			}
			// Requires at least one admob banner and at least one admob interstitial entry. For
			// example, a list with only an admob banner fails here.
			if (!hasAdmobBanner || !hasAdmobInterstitial )
			{
				return "Error: admob is not exist!";
			}
			
			return "success";
		}

	}
}
