/*
 * Gives location energy costs and the energy cap, and refreshes the cap after an upgrade. Each
 * method branches on ENERGY_MODE, which starts true and is never assigned elsewhere, so the first
 * branch of each method is the one that runs.
 */
using evbenia;
using System.Collections.Generic;

public class EnergyHelper
{
    private static EnergyHelper _instance;    
    private bool ENERGY_MODE = true;

    public static EnergyHelper Get
    {
        get
        {
            if (_instance == null)
            {
                _instance = new EnergyHelper();
            }

            return _instance;
        }
    }

    
    /// <summary>
    /// The cost is energyNeed from the player's master-level data for the location. A missing
    /// location or master level gives 0.
    /// </summary>
    public int GetValueForEnterLocation(int locationId)
    {
        if (ENERGY_MODE)
        {
            LocationData locationData = LocationsStorage.Get.getLocation(locationId);
            if (locationData == null)
            {
                return 0;
            }

            LocationMLData mlLevelLocation = player.PlayerLocation.instance.GetMasterLevelForLocation(locationId, locationData.GetMasterLevel());
            if (mlLevelLocation == null)
            {
                return 0;
            }

            return mlLevelLocation.energyNeed;
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// Leaving a location costs 0 in energy mode and 1 otherwise.
    /// </summary>
    public int GetValueForExitLocation()
    {
        if (ENERGY_MODE)
        {
            return 0;
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// In energy mode the cap comes from the ENERGY_MAX skill summed through
    /// GetSkillFromAllExistEquipment; otherwise it is the player's own skill value.
    /// </summary>
    public long GetMaxEnergyValue()
    {
        if (ENERGY_MODE)
        {
            return player.PlayerSkills.Get.GetSkillFromAllExistEquipment("ENERGY_MAX");
        }
        else
        {
            return player.PlayerSkills.Get.getSkill("ENERGY_MAX");
        }
    }

    /// <summary>
    /// Recomputes and stores ENERGY_MAX only when the upgraded artikul has an ENERGY_MAX skill
    /// entry whose grade equals the artikul's current grade. The first such entry ends the loop.
    /// </summary>
    public void SetMaxEnergyAfterUpgrade(UserArtikulData userArtikul)
    {
        if (ENERGY_MODE)
        {
            List<ArtikulSkill> mulSkills = userArtikul.artikulData.skills;

            if (mulSkills == null)
            {
                return;
            }

            for (int i = 0; i < mulSkills.Count; i++)
            {
                if (mulSkills[i].skillId == "ENERGY_MAX")
                {
                    if (mulSkills[i].grade == userArtikul.grade)
                    {
                        long energyMax = Get.GetMaxEnergyValue();
                        player.PlayerSkills.Get.SetSkill("ENERGY_MAX", energyMax);
                        break;
                    }
                }
            }
        }
    }
}
