/*
 * Looks up item records in the shared item storage and builds their tokenised description text.
 * Each record's description string is split on "||" into short and long parts. Placeholders are
 * filled with price, title, location, collection and skill values before the results are cached
 * per item id. Both caches live on one lazily created instance and are only cleared per id through
 * RemoveArtikulDescriptionFromChache. A location-specific lookup overwrites the cached long text,
 * which GetDescriptionLong then returns.
 */
using System;
using System.Collections.Generic;
using player;
using player.Repair;
using UnityEngine;

public class Artikuls
{
	/// <summary>
	/// Created on first access through Instance and shared afterwards, so the caches persist
	/// between calls.
	/// </summary>
	private static Artikuls _instance;
	/// <summary>
	/// Long description per item id; filled by UpdateDescriptionCache or overwritten by
	/// UpdateLongDescriptionByLocation.
	/// </summary>
	private Dictionary<int, string> _descriptionsLong;
	/// <summary>
	/// Short description per item id; empty string when the source text has no "||" separator.
	/// </summary>
	private Dictionary<int, string> _descriptionsShort;

	private Artikuls()
	{
		_descriptionsLong = new Dictionary<int, string>();
		_descriptionsShort = new Dictionary<int, string>();
	}

	public static Artikuls Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new Artikuls();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Passes 1 and the type value straight to the storage search and returns its list unchanged.
	/// </summary>
	public List<ArtikulData> ArtikulsByType(int type)
	{
		return ArtikulsStorage.Get.SearchList<int>(1, type);
	}

	public List<int> ArtikulsIDsByType(int type)
	{
		// A null search result yields an empty list, never null.
		List<int> result = new List<int>();
		List<ArtikulData> artikuls = ArtikulsByType(type);
		if (artikuls != null)
		{
			for (int i = 0; i < artikuls.Count; i++)
			{
				ArtikulData data = artikuls[i];
				result.Add(data.id);
			}
		}
		return result;
	}

	public bool CheckArtikulSticker(int artikulId, ArtikulStickerFlags flag)
	{
		ArtikulData aData = ArtikulsStorage.Get.artikul(artikulId);
		if (aData != null)
		{
			return CheckArtikulSticker(aData, flag);
		}
		return false;
	}

	public bool CheckArtikulSticker(ArtikulData aData, ArtikulStickerFlags flag)
	{
		// True if any bit of the flag is set in the record's sticker bits.
		return (aData.stickerFlags & (int) flag) != 0;
	}

	/// <summary>
	/// Returns the matching records themselves, using the same sticker-bit filter as
	/// GetArtikulsByStickerFlags; a flag of 0 matches nothing.
	/// </summary>
	public List<ArtikulData> GetArtikulIDsByStickerFlags(int flag)
	{
		List<ArtikulData> result = new List<ArtikulData>();

		for (int i = 0; i < ArtikulsStorage.Get.Size(); i++)
		{
			ArtikulData data = ArtikulsStorage.Get.ObjectAt(i);

			if ((data.stickerFlags & flag) != 0)
			{
				result.Add(data);
			}
		}
		return result;
	}

	public List<ArtikulData> GetArtikulsByFlags(int flag)
	{
		List<ArtikulData> result = new List<ArtikulData>();

		for (int i = 0; i < ArtikulsStorage.Get.Size(); i++)
		{
			ArtikulData data = ArtikulsStorage.Get.ObjectAt(i);

			if ((data.flags & flag) != 0)
			{
				result.Add(data);
			}
		}
		return result;
	}

	public List<ArtikulData> GetArtikulsByStickerFlags(int flag)
	{
		List<ArtikulData> result = new List<ArtikulData>();

		for (int i = 0; i < ArtikulsStorage.Get.Size(); i++)
		{
			ArtikulData data = ArtikulsStorage.Get.ObjectAt(i);

			if ((data.stickerFlags & flag) != 0)
			{
				result.Add(data);
			}
		}
		return result;
	}

	public string GetDescriptionShort(int artikulId)
	{
		if (!_descriptionsShort.ContainsKey(artikulId))
		{
			UpdateDescriptionCache(artikulId);
		}
		return _descriptionsShort[artikulId];
	}

	public string GetDescriptionLong(int artikulId)
	{
		if (!_descriptionsLong.ContainsKey(artikulId))
		{
			UpdateDescriptionCache(artikulId);
		}
		return _descriptionsLong[artikulId];
	}

	public string GetDescriptionLongByLocation(int artikulId, int locationId)
	{
		UpdateLongDescriptionByLocation(artikulId, locationId);
		return _descriptionsLong[artikulId];
	}

	private void UpdateLongDescriptionByLocation(int artikulId, int locationId)
	{
		ArtikulData artikulData = ArtikulsStorage.Get.artikul(artikulId);
		// Uses the last "||" part, so "A||B||C" yields C here, while UpdateDescriptionCache takes
		// B as the long text.
		string[] descStrings = artikulData.description.Split(new string[]{"||"}, StringSplitOptions.None);
		if (descStrings.Length == 0)
		{
			return;
		}
		if (!_descriptionsLong.ContainsKey(artikulId))
		{
			_descriptionsLong.Add(artikulId, ApplyTokens(descStrings[descStrings.Length - 1], artikulData, locationId));
		}
		else
		{
			_descriptionsLong[artikulId] = ApplyTokens(descStrings[descStrings.Length - 1], artikulData, locationId);
		}
	}

	private void UpdateDescriptionCache(int id)
	{
		ArtikulData artikulData = ArtikulsStorage.Get.artikul(id);
		string[] descStrings = artikulData.description.Split(new string[]{"||"}, StringSplitOptions.None);
		// With no separator the whole text becomes the long description. For example, "Sword"
		// gives long "Sword" and short "". "Short||Long" gives short "Short" and long "Long".
		if (descStrings.Length == 1)
		{
			if (!_descriptionsLong.ContainsKey(id))
			{
				_descriptionsLong.Add(id, ApplyTokens(descStrings[0], artikulData));
			}
			_descriptionsShort.Add(id, string.Empty);
		}
		else
		{
			if (descStrings.Length > 0 && !_descriptionsShort.ContainsKey(id))
			{
				_descriptionsShort.Add(id, ApplyTokens(descStrings[0], artikulData));
			}
			if (descStrings.Length > 1 && !_descriptionsLong.ContainsKey(id))
			{
				_descriptionsLong.Add(id, ApplyTokens(descStrings[1], artikulData));
			}
		}
	}

	private string GetLocationNameForDropCollectionItem(int itemId, int locationIdFromDrop)
	{
		string roomName;
		// Positive id names that location, 0 uses the localized text, and negative values (the
		// ApplyTokens default of -1) look up the location by item id.
		if (locationIdFromDrop > 0)
		{
			roomName = player.PlayerLocation.instance.GetLocationTitile(locationIdFromDrop);
		}
		else if (locationIdFromDrop == 0)
		{
			roomName = LocalizationStorage.text("info_window.find_collection_item");
		}
		else
		{
			roomName = player.PlayerLocation.instance.GetLocationNameByArtikulId(itemId);
		}
		return roomName;
	}

	private string ApplyTokens(string sourceString, ArtikulData artikulData, int locationIdForCollectionItem = -1)
	{
		List<Pair<string, string>> tokens = new List<Pair<string, string>>();
		tokens.Add(new Pair<string, string>("%item_price%", artikulData.price.ToString()));
		tokens.Add(new Pair<string, string>("%item_name%", artikulData.title));
		tokens.Add(new Pair<string, string>("%item_title%", artikulData.title));

		// The item type selects which lookup fills %room_name%; other types leave that token out
		// of the list.
		if (artikulData.typeID == 4 || artikulData.typeID == 11)
		{
			tokens.Add(new Pair<string, string>("%room_name%", player.PlayerLocation.instance.GetLocationNameByPrerquisit(artikulData)));
		}
		else if (artikulData.typeID == 12 || artikulData.typeID == 8)
		{
			tokens.Add(new Pair<string, string>("%room_name%", player.PlayerLocation.instance.GetLocationNameByCollectionPrereq(artikulData)));
		}
		else if (artikulData.typeID == 10 || artikulData.typeID == 9)
		{
			tokens.Add(new Pair<string, string>("%room_name%", GetLocationNameForDropCollectionItem(artikulData.id, locationIdForCollectionItem)));
		}
		if (artikulData.typeID == 9 && artikulData.setId > 0)
		{
			tokens.Add(new Pair<string, string>("%collection%", SetStorage.Get.getSet(artikulData.setId).title));
		}
		if (artikulData.typeID == 10)
		{
			SetData setData = player.PlayerCollections.Get.GetSetByFinalItem(artikulData);
			if (setData != null)
			{
				tokens.Add(new Pair<string, string>("%collection%", setData.title));
			}
		}
		// Skill tokens use the player's current grade of the item, and are -1 when no skill entry
		// matches.
		tokens.Add(new Pair<string, string>("%equip_skill_max_health%", GetSkillValueForCurrentGrade(artikulData, "MAX_HIT_POINTS").ToString()));
		tokens.Add(new Pair<string, string>("%equip_skill_max_mana%", GetSkillValueForCurrentGrade(artikulData, "MANA_MAX").ToString()));
		tokens.Add(new Pair<string, string>("%equip_skill_max_energy%", GetSkillValueForCurrentGrade(artikulData, "ENERGY_MAX").ToString()));
		tokens.Add(new Pair<string, string>("%equip_skill_max_rage%", GetSkillValueForCurrentGrade(artikulData, "MAX_RAGE").ToString()));
		tokens.Add(new Pair<string, string>("%equip_skill_rage_kill%", GetSkillValueForCurrentGrade(artikulData, "Rage_damage").ToString()));
		tokens.Add(new Pair<string, string>("%equip_skill_phys_def%", GetSkillValueForCurrentGrade(artikulData, "RESISTANCE_PHYSICS").ToString()));
		string formattedString = LocalizationStorage.tokenText(sourceString, tokens);

		// Turns a literal backslash-n in the stored text into a real line break.
		formattedString = formattedString.Replace("\\n", "\n");
		return formattedString;
	}

	private int GetSkillValueForCurrentGrade(ArtikulData artikulData, string skillName)
	{
		var artikul = UserArtikulsStorage.Get.GetArtikul(artikulData.id);
		// Items the player does not own are treated as grade 0.
		int currentGrade = artikul != null ? artikul.grade : 0;

		return GetSkillValueForGrade(artikulData, skillName, currentGrade);
	}

	private int GetSkillValueForGrade(ArtikulData artikulData, string skillName, int grade)
	{
		// Returns the first entry that matches both grade and skill id.
		for (int i = 0; i < artikulData.skills.Count; i++)
		{
			if (artikulData.skills[i].grade == grade && artikulData.skills[i].skillId == skillName)
			{
				return artikulData.skills[i].value;
			}
		}
		return -1;
	}

	public void RemoveArtikulDescriptionFromChache(int artikulId)
	{
		if(_descriptionsLong.ContainsKey(artikulId))
		{
			_descriptionsLong.Remove(artikulId);
		}

		if(_descriptionsShort.ContainsKey(artikulId))
		{
			_descriptionsShort.Remove(artikulId);
		}
	}
}
