/*
 * Holds per-location room abilities and picks up to three of them for a user's location,
 * remembering the pick in that location's three ability slots. GetRoomAbilities returns the saved
 * pick while slot 0 is nonzero. Otherwise it filters by user level, weights each candidate, draws
 * without replacement and saves the result. A candidate is weighted by Weight when an owned
 * artikul of type 30 grants its ability and by WeightDefault otherwise. GetRandomLocationAbilityId
 * then draws one id from that list by Weight.
 */
using System.Collections.Generic;
using evbenia;
using UnityEngine;

[DataStorageMetaInfo("room_abilities", false)]
public sealed class RoomAbilitiesStorage : AbstractDataStorage<RoomAbilitiesData>
{
    public enum INDICES
    {
        ID
    }

    private static RoomAbilitiesStorage _instance;

    public RoomAbilitiesStorage()
    {
        AddIndex(new RoomAbilitiesIdIndex());
    }

    public static RoomAbilitiesStorage Get
    {
        get { return _instance ?? (_instance = new RoomAbilitiesStorage()); }
    }

    public List<RoomAbilitiesData> GetRoomAbilities(int locationId, int userLevel)
    {
        var result = new List<RoomAbilitiesData>();

        UserLocationData userLocation = UserLocationsStorage.Get.getLocation(locationId);
        // A saved pick is reused: only this location's rows whose AbilityId equals one of the
        // three slots are returned, in storage order, and nothing is drawn or saved.
        if (userLocation != null && userLocation.LevelAbilityId0 > 0)
        {
            for (int i = 0; i < Size(); i++)
            {
                if (ObjectAt(i).LocationId == locationId)
                {
                    if (ObjectAt(i).AbilityId == userLocation.LevelAbilityId0 || ObjectAt(i).AbilityId == userLocation.LevelAbilityId1 || ObjectAt(i).AbilityId == userLocation.LevelAbilityId2)
                    {
                        result.Add(ObjectAt(i));
                    }                    
                }
            }

            return result;
        }

        // With no saved pick or no user location record, the candidates are this location's rows
        // with MinUserLevel at or below userLevel.
        for (int i = 0; i < Size(); i++)
        {
            if (ObjectAt(i).LocationId == locationId && ObjectAt(i).MinUserLevel <= userLevel)
            {
                result.Add(ObjectAt(i));
            }
        }

        // Collects the ability ids granted by the user's unblocked artikuls of type 30; only the
        // first ABILITY skill of each artikul counts, and each id is kept once.
        var artifactAbilities = new List<int>();
        for (int i = 0; i < UserArtikulsStorage.Get.Size(); i++)
        {
            var userArtikul = UserArtikulsStorage.Get.ObjectAt(i);
            if (userArtikul.artikulData.typeID == 30 && !userArtikul.artikulData.isBlockedGroupContent)
            {
                foreach (var skill in userArtikul.artikulData.skills)
                {
                    if (skill.skillId == "ABILITY")
                    {
                        int abilityId = skill.value;
                        if (!artifactAbilities.Contains(abilityId))
                        {
                            artifactAbilities.Add(abilityId);
                        }
                        break;
                    }
                }
            }
        }

        int sumWeights = 0;
        var randomTransferList = new List<RandomAbilityStruct>();

        // A candidate uses Weight if the user owns its ability and WeightDefault otherwise; one
        // whose chosen weight is 0 or less is never drawn.
        for (int i = 0; i < result.Count; i++)
        {
            var roomAbility = result[i];
            if (artifactAbilities.Contains(roomAbility.AbilityId) && roomAbility.Weight > 0)
            {
                var rAS = new RandomAbilityStruct();
                rAS.AbilityId = roomAbility.AbilityId;
                rAS.Weigth = roomAbility.Weight;
                rAS.RoomAbilitiesData = roomAbility;
                rAS.isUserAbility = true;
                sumWeights += roomAbility.Weight;
                randomTransferList.Add(rAS);
            }
            else if (!artifactAbilities.Contains(roomAbility.AbilityId) && roomAbility.WeightDefault > 0)
            {
                var rAS = new RandomAbilityStruct();
                rAS.AbilityId = roomAbility.AbilityId;
                rAS.Weigth = roomAbility.WeightDefault;
                rAS.RoomAbilitiesData = roomAbility;
                rAS.isUserAbility = false;
                sumWeights += roomAbility.WeightDefault;
                randomTransferList.Add(rAS);
            }
        }

        var resultRandomAbilities = new List<RoomAbilitiesData>();
        while (resultRandomAbilities.Count < 3 && sumWeights > 0)
        {
            // Random.Range on ints excludes the upper bound, so rand runs from 0 to sumWeights
            // inclusive. With weights 5 and 3 (sum 8), rand 0 to 5 picks the first and 6 to 8 the
            // second. The picked entry and its weight are then removed, so it cannot be picked
            // twice.
            int rand = UnityEngine.Random.Range(0, sumWeights + 1);
            for (int i = 0; i < randomTransferList.Count; i++)
            {
                if (rand - randomTransferList[i].Weigth <= 0)
                {
                    randomTransferList[i].RoomAbilitiesData.isPlayerAbility = randomTransferList[i].isUserAbility;
                    resultRandomAbilities.Add(randomTransferList[i].RoomAbilitiesData);
                    sumWeights -= randomTransferList[i].Weigth;
                    randomTransferList.Remove(randomTransferList[i]);
                    break;
                }
                rand -= randomTransferList[i].Weigth;
            }
        }

        // Slots beyond the number drawn are set to 0. After an empty draw slot 0 is saved as 0, so
        // the next call draws again.
        if (userLocation != null)
        {
            if (resultRandomAbilities.Count > 0)
            {
                userLocation.LevelAbilityId0 = resultRandomAbilities[0].AbilityId;
            }
            else
            {
                userLocation.LevelAbilityId0 = 0;
            }

            if (resultRandomAbilities.Count > 1)
            {
                userLocation.LevelAbilityId1 = resultRandomAbilities[1].AbilityId;
            }
            else
            {
                userLocation.LevelAbilityId1 = 0;
            }

            if (resultRandomAbilities.Count > 2)
            {
                userLocation.LevelAbilityId2 = resultRandomAbilities[2].AbilityId;
            }
            else
            {
                userLocation.LevelAbilityId2 = 0;
            }

            UserLocationsStorage.Get.SaveObject(userLocation);
        }

        return resultRandomAbilities;
    }

    /// <summary>
    /// Sums plain Weight over the returned list, including entries that were drawn by
    /// WeightDefault, and picks rand from 1 to that sum. Weights 2 and 3 give rand 1 to 5, where 1
    /// to 2 yields the first id and 3 to 5 the second. Returns 0 for an empty list, and calling it
    /// can itself draw and save a new pick through GetRoomAbilities.
    /// </summary>
    public int GetRandomLocationAbilityId(int locationId, int userLevel)
    {
        List<RoomAbilitiesData> abilities = GetRoomAbilities(locationId, userLevel);
        if (abilities.Count == 0)
        {
            return 0;
        }

        int sumWeights = 0;
        for (int i = 0; i < abilities.Count; i++)
        {
            sumWeights += abilities[i].Weight;
        }

        int rand = UnityEngine.Random.Range(0,sumWeights) + 1;
        for (int i = 0; i < abilities.Count; i++)
        {
            rand -= abilities[i].Weight;
            if (rand <= 0)
            {
                return abilities[i].AbilityId;
            }
        }

        return 0;
    }
}
