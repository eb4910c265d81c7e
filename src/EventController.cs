/*
 * Keeps one instance alive across scenes that translates short event names into Play Games event
 * ids and increments those events. The table is built in Start, so LogEvent works only after this
 * object has started, and only for names added there.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventController : MonoBehaviour 
{
	public static EventController instance;
	/// <summary>
	/// Built once in CreateDictionary and not changed afterwards. Its keys are the names callers
	/// pass to LogEvent.
	/// </summary>
	private Dictionary<string, string> ids;

	void Start ()
	{	
		if(!instance)
			instance = this;
		else
		{
			// A copy from a scene loaded again leaves, so the kept one stays the only one.
			Destroy(gameObject);
			return;
		}

		// Reached only by the kept instance, so it alone survives scene loads.
		DontDestroyOnLoad(gameObject);

		CreateDictionary();
	}

	private void CreateDictionary()
	{
		// Dictionary.Add throws on a repeated key, so each name may appear only once in this
		// table.
		ids = new Dictionary<string, string>();

		//Diamonds
		ids.Add("EarnedDiamond", 	"EVENT_ID_EARNED_DIAMOND");
		ids.Add("BoughtDiamond",	"EVENT_ID_BOUGHT_DIAMOND");
		ids.Add("SpentDiamond", 	"EVENT_ID_SPENT_DIAMOND");
		ids.Add("AdsRevived", 	 	"EVENT_ID_ADS_REVIVED");

		ids.Add("AdsDoubleDiamonds","EVENT_ID_ADS_DOUBLE_DIAMONDS");

		ids.Add("BoughtDiamondPack1500",  "EVENT_ID_BOUGHT_DIAMOND_PACK_1500");
		ids.Add("BoughtDiamondPack4500", "EVENT_ID_BOUGHT_DIAMOND_PACK_4500");
		ids.Add("BoughtDoubleDiamonds", "EVENT_ID_BOUGHT_DOUBLE_DIAMONDS");
	

		//Upgrades
		ids.Add("BoughtUpgradeIce", "EVENT_ID_BOUGHT_UPGRADE_ICE");
		ids.Add("BoughtUpgradeSheep", "EVENT_ID_BOUGHT_UPGRADE_SHEEP");

		//Characters
		ids.Add("BoughtCharacter1", "EVENT_ID_BOUGHT_CHARACTER_1");
		ids.Add("BoughtCharacter2", "EVENT_ID_BOUGHT_CHARACTER_2");
		ids.Add("BoughtCharacter3", "EVENT_ID_BOUGHT_CHARACTER_3");
		ids.Add("BoughtCharacter4", "EVENT_ID_BOUGHT_CHARACTER_4");
		ids.Add("BoughtCharacter5", "EVENT_ID_BOUGHT_CHARACTER_5");
		ids.Add("BoughtCharacter6", "EVENT_ID_BOUGHT_CHARACTER_6");
		ids.Add("BoughtCharacter7", "EVENT_ID_BOUGHT_CHARACTER_7");
		ids.Add("BoughtCharacter8", "EVENT_ID_BOUGHT_CHARACTER_8");
		ids.Add("BoughtCharacter9", "EVENT_ID_BOUGHT_CHARACTER_9");
		ids.Add("BoughtCharacter10", "EVENT_ID_BOUGHT_CHARACTER_10");
		ids.Add("BoughtCharacter11", "EVENT_ID_BOUGHT_CHARACTER_11");
		ids.Add("BoughtCharacter12", "EVENT_ID_BOUGHT_CHARACTER_12");
		ids.Add("BoughtCharacter13", "EVENT_ID_BOUGHT_CHARACTER_13");
		ids.Add("BoughtCharacter14", "EVENT_ID_BOUGHT_CHARACTER_14");
		ids.Add("BoughtCharacter15", "EVENT_ID_BOUGHT_CHARACTER_15");
		ids.Add("BoughtCharacter16", "EVENT_ID_BOUGHT_CHARACTER_16");
		ids.Add("BoughtCharacter17", "EVENT_ID_BOUGHT_CHARACTER_17");
		ids.Add("BoughtCharacter18", "EVENT_ID_BOUGHT_CHARACTER_18");

		//GUI
		ids.Add("EnteredMainMenu", 	 "EVENT_ID_ENTERED_MAIN_MENU");
		ids.Add("OpenedUpgradeStore","EVENT_ID_OPENED_UPGRADE_STORE");
		ids.Add("OpenedStore", 		 "EVENT_ID_OPENED_STORE");
		ids.Add("TurnedMusicOff",	 "EVENT_ID_TURNED_MUSIC_OFF");
		ids.Add("TurnedMusicOn",	 "EVENT_ID_TURNED_MUSIC_ON");


		ids.Add("EnteredGameplay",   "EVENT_ID_ENTERED_GAMEPLAY");
		ids.Add("Died",			 	 "EVENT_ID_DIED");


		//Backgrounds
		ids.Add("UnlockedBackground1", "EVENT_ID_UNLOCKED_BACKGROUND_1");
		ids.Add("UnlockedBackground2", "EVENT_ID_UNLOCKED_BACKGROUND_2");
		ids.Add("UnlockedBackground3", "EVENT_ID_UNLOCKED_BACKGROUND_3");
		ids.Add("UnlockedBackground4", "EVENT_ID_UNLOCKED_BACKGROUND_4");
		ids.Add("UnlockedBackground5", "EVENT_ID_UNLOCKED_BACKGROUND_5");
		ids.Add("UnlockedBackground6", "EVENT_ID_UNLOCKED_BACKGROUND_6");
		ids.Add("UnlockedBackground7", "EVENT_ID_UNLOCKED_BACKGROUND_7");
		ids.Add("UnlockedBackground8", "EVENT_ID_UNLOCKED_BACKGROUND_8");

	}

	public void LogEvent(string nameEvent, int value)
	{
		// The indexer throws KeyNotFoundException for a name not in the table, such as a
		// misspelled one. The int is converted to uint, and the shown callers pass 1.
		GooglePlayGames.PlayGamesPlatform.Instance.Events.IncrementEvent(ids[nameEvent], (uint)value);
	}
}
