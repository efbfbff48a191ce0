/*
 * Rolls item drops for the current story quest when a location is completed, and tells where a
 * quest item can be found. GetDropForCompleteQuest walks the quest's drop list, asks
 * CheckNeedDropPickUp about each entry and adds the passing items to one CommandResult, stopping
 * at the quest's drop cap. For capped items, CheckNeedDropPickUp also writes the per-quest running
 * count to UserQuestDropStorage, so a call that returns true has already counted the drop.
 */
using UnityEngine;
using System.Collections.Generic;

using evbenia;
using evbenia.network;

namespace player
{
	public class PlayerQuestDrop
	{
		private static PlayerQuestDrop _instance = null;

		public PlayerQuestDrop()
		{
		}
		
		public static PlayerQuestDrop Get
		{
			get
			{
				if (_instance == null)
				{
					_instance = new PlayerQuestDrop();
				}
				 
				return _instance;
			}
		}

		/// <summary>
		/// Checks chance, then location, then the per-quest cap; an entry rejected earlier never
		/// touches the stored count.
		/// </summary>
		bool CheckNeedDropPickUp(QuestDropData dropData, int completeLocationId)
		{
			// prob is a percentage: 30 becomes 0.3, and the drop passes when Random.value is 0.3
			// or less, so 100 always passes.
			float prob = ((float)dropData.prob) / 100f;
			float succ = UnityEngine.Random.value;
			if (prob < succ)
			{
				return false;
			}

			// если указан id location, то этот предмет можно находить только в этой локации
			if(dropData.value1 > 0 && dropData.value1 != completeLocationId)
			{
				return false;
			}
			
			// если есть ограничение на кол-во, то проверяем
			if(dropData.countMax > 0)
			{
				List<UserQuestDropData> drops = UserQuestDropStorage.Get.getDrop(dropData.questId);
				UserQuestDropData dt = null;
				if(drops != null)
				{
					for(int cnt=0; cnt < drops.Count; cnt++)
					{
						UserQuestDropData userDrop = drops[cnt];
						if(userDrop.artikulId == dropData.artikulId)
						{
							dt = userDrop;
							// Example: stored 4, count 2, countMax 5 gives 6 > 5, so the drop is
							// refused and nothing is saved.
							if(dt.cnt + dropData.count > dropData.countMax)
							{
								return false;
							}
							break;
						}
					}
				}
				// First capped drop of this item in the quest: a new record starts at 0 before the
				// count is added.
				if(dt == null)
				{
					dt = UserQuestDropStorage.Get.MakeNewObject();
					dt.questId = dropData.questId;
					dt.artikulId = dropData.artikulId;
					dt.cnt = 0;
				}
				dt.cnt += dropData.count;
				UserQuestDropStorage.Get.SaveObject(dt);
			}
			
			return true;
		}
		
		/// <summary>
		/// Returns null when the quest is not normal, when there is no current story quest, or when
		/// it has no drops. Otherwise it returns an OK result, which may carry no items if every
		/// roll failed.
		/// </summary>
		public CommandResult GetDropForCompleteQuest(int completeLocationId)
		{
			int currQuestId = MissionsManager.instance.GetCurrentQuestId();
			
			if(!PlayerQuest.Instance.IsQuestNormal(currQuestId))
			{
				return null;
			}
			QuestData currQuest = PlayerQuest.Instance.GetCurrentStoryQuest();
			if(currQuest == null)
			{
				return null;
			}
			if(currQuest.dropsList.Count == 0)
			{
				return null;
			}
			
			CommandResult result = new CommandResult(RESULT.OK);
			int dropCount = 0;
			for(int ind=0; ind < currQuest.dropsList.Count; ind++)
			{
				QuestDropData drop = currQuest.dropsList[ind];
				if(!CheckNeedDropPickUp(drop, completeLocationId))
				{
					continue;
				}
				result.changeArtikul(drop.artikulId, drop.count);
				dropCount++;
				// A dropCnt of 0 means no cap. With dropCnt 2 the loop stops after the second
				// passing entry, so later entries are neither rolled nor counted in storage.
				if(currQuest.dropCnt > 0 && dropCount >= currQuest.dropCnt)
				{
					break;
				}
			}
			
			return result;
		}
	
		/// <summary>
		/// Uses the first drop entry for artikulId: its value1 location when set, otherwise the
		/// location from PlayerLocation. Returns -1 when there is no story quest or no matching
		/// entry.
		/// </summary>
		public int GetLocationForSearchDropArtikul(int artikulId)
		{
			QuestData currQuest = PlayerQuest.Instance.GetCurrentStoryQuest();
			if(currQuest == null)
			{
				return -1;
			}
			
			for(int ind=0; ind < currQuest.dropsList.Count; ind++)
			{
				QuestDropData drop = currQuest.dropsList[ind];
				if(drop.artikulId != artikulId)
				{
					continue;
				}
				// смотрим, какая локация указана
				if(drop.value1 > 0)
				{
					return drop.value1;
				}
				// если нет, то пока ищем локацию бармена, где shmot квест 4101
				return PlayerLocation.instance.GetLocationIdForSmh();
			}
			
			return -1;
		}
	}
}
