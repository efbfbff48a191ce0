/*
 * Collects the money, item ("artikul") and skill changes that one command makes to the player, and
 * applies them later in a single batch. Each change call clamps a decrease to what the player
 * currently holds and folds the amount into per-key tables. When a current writer is set, the call
 * also writes a diff record into it. apply() then pushes the net tables to the player singletons
 * between Begin and Commit on the first storage writer, and add() merges another result's net
 * tables into this one. A result code of 0 means success.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace evbenia.network
{
    public class CommandResult
    {
        /// <summary>
        /// Skill key that GetExperienceAdded looks up in the skill changes.
        /// </summary>
        public static readonly string EXPERIENCE = "EXP";
        public static readonly ApplyParams defaultApplyParams = new ApplyParams(false);
        public static readonly ApplyParams mapDropApplyParams = new ApplyParams(true);

		/// <summary>
		/// Optional diff sink; while it is non-null, changeMoney, changeSkill and removeSkill each
		/// write a field plus diff record into it before accumulating, and while it is null they
		/// only accumulate.
		/// </summary>
		public ObjectWriter cWriter;
		public ObjectWriter commandResult;

        public class ApplyParams
        {
            public bool mapDrop = false;

            public ApplyParams(bool mapDrop)
            {
                this.mapDrop = mapDrop;
            }
        }		

		/// <summary>
		/// Writes the accumulated net changes to the player inside one storage transaction, in a
		/// fixed order: money, then artikuls, then skill adds or sets, then skill deletions.
		/// </summary>
		public void apply( ApplyParams appParams )
		{
			// Only the first registered storage writer brackets the batch, so every player update
			// below lands between its Begin and Commit.
			IStorageWriter storage = StorageManager.Get.StorageWriters[0];

			storage.Begin();


            foreach (int key in totalMoneyChange.Keys)
            {
                player.PlayerMoney.Get.AddMoneyTyped(key, totalMoneyChange[key], false);
            }

            foreach (int key in totalArtikulChange.Keys)
            {
                player.PlayerInventory.Get.AddArtikul(key, totalArtikulChange[key]);
            }

            foreach (string key in skillChanges.Keys)
            {
                // A relative entry is a delta passed to AddSkill; an absolute one replaces the
                // value through SetSkill.
                if (skillChanges[key].relative)
                {
                    player.PlayerSkills.Get.AddSkill(key, (long)skillChanges[key].Value);
                }
                else
                {
                    player.PlayerSkills.Get.SetSkill(key, (long)skillChanges[key].Value);
                }
            }
            // Deletions run after the change loop, but removeSkill drops any pending change for
            // the same id, so within one result an id is never both changed and deleted.
            foreach (string id in deletedSkills)
            {
                player.PlayerSkills.Get.removeSkill(id);
            }

			storage.Commit();
		}

		/// <summary>
		/// Starts with empty tables and no writer; the default result of 0 counts as OK in
		/// isResultOk.
		/// </summary>
		public CommandResult(int result = 0)
		{
			_result = result;
            cWriter = null;

			totalMoneyChange = new Dictionary<int, int>();
			moneyAdded = new Dictionary<int, int>();
			moneyRemoved = new Dictionary<int, int>();

            artikulsAdded = new Dictionary<int, int>();
            artikulsRemoved = new Dictionary<int, int>();
            totalArtikulChange = new Dictionary<int, int>();

            skillChanges = new Dictionary<string, SkillChange>();
            deletedSkills = new HashSet<string>();
		}

        public void setResult( int result )
        {
            _result = result;
        }

        public int result
        {
            get
            {
                return _result;
            }
        }

        public bool isResultOk
        {
            get
            {
                return _result == 0;
            }
        }

        public ObjectWriter getCommandResult()
        {
            return commandResult;
        }

        public bool changeArtikul( int artikulId, int amount )
        {
			// An id unknown to the artikul storage is rejected with false and nothing is recorded.
			if( ArtikulsStorage.Get.artikul( artikulId ) == null )
			{
                Debug.Log( "Unknown artikul " + artikulId );
                return false;
			}

            // Clamps a removal to the stock held: with 3 in stock and amount -5, 3 + -5 < 0, so
            // the amount becomes -3; if the player holds none, the call succeeds without recording
            // anything.
            if (amount < 0 && player.PlayerInventory.Get.ItemCount(artikulId) + amount < 0)
            {
                UserArtikulData artikul = player.PlayerInventory.Get.Artikul( artikulId );
                int count = 0;
                if( artikul != null )
                {
                    count = artikul.cnt;
                }

                if( count == 0 )
                {
                    return true;
                }
                else
                {
                    Debug.Log( "NO " + (-amount) + " artikuls of type " +artikulId +" getting " + count);
                    amount = -count;
                }
            }

            // Positive amounts are tallied in the added table and other amounts in the removed
            // table, while the net table below receives every amount with its sign.
            Dictionary<int, int> table = (amount > 0) ? artikulsAdded : artikulsRemoved;

            if (!table.ContainsKey( artikulId ))
            {
                table[artikulId] = 0;
            }

            table[artikulId] += amount;

            if (!totalArtikulChange.ContainsKey( artikulId ))
            {
                totalArtikulChange[artikulId] = 0;
            }
            totalArtikulChange[artikulId] += amount;

            return true;
        }

        public bool changeMoney( int type, int amount )
        {
            // Clamps a spend to the current balance: with 4 of this type and amount -10, the
            // recorded amount becomes -4.
            if (amount < 0 && player.PlayerMoney.Get.GetMoneyTyped(type) < -amount)
            {
                amount = -player.PlayerMoney.Get.GetMoneyTyped(type);
            }

            // The diff is written after clamping, so it carries the amount that will actually be
            // applied.
            if (cWriter!=null)
            {
                cWriter.field("money_type", type).diff_int("money", amount);
            }

            Dictionary<int, int> table = amount > 0 ? moneyAdded : moneyRemoved;

            if (!table.ContainsKey( type ))
            {
                table.Add( type, 0 );
            }

            table[type] += amount;

            if (!totalMoneyChange.ContainsKey( type ))
            {
                totalMoneyChange.Add( type, 0 );
            }

            totalMoneyChange[type] += amount;
            return true;
        }

		/// <summary>
		/// Marks a skill for deletion and cancels any change queued for it earlier in this result;
		/// always returns true.
		/// </summary>
		public bool removeSkill(string skillId)
		{
            if (cWriter != null)
            {
                UserSkillData skill = player.PlayerSkills.Get.skillObject(skillId);
                if (skill != null)
                {
                    // The writer sees the deletion as an absolute value of 0, and only for a skill
                    // the player currently has.
                    cWriter.field("skill_id", skillId).diff_eq("value", 0);
                }
            }

			if (skillChanges.ContainsKey(skillId))
			{
				skillChanges.Remove(skillId);
			}

            deletedSkills.Add( skillId );
			return true;
		}

        public void setCommandResult(ObjectWriter result)
        {
            commandResult = result;
        }

		public void setCurrentWriter(ObjectWriter writer = null)
		{
			cWriter = writer;
		}

		public ObjectWriter currentWriter()
		{
			return cWriter;
		}

		/// <summary>
		/// Изменяем считаный ранее скилл или добавляем новый
		/// </summary>
        public bool changeSkill( string skillId, int val, bool relative )
		{
            // A later change cancels an earlier deletion of the same skill, so the last call
            // decides.
            if (deletedSkills.Contains( skillId ))
            {
                deletedSkills.Remove( skillId );
            }

            // A relative decrease larger than the current value is clamped to bring the skill to
            // zero; if the player has no such skill, nothing is recorded and true is returned.
            if (relative && val < 0 && player.PlayerSkills.Get.getSkill( skillId ) < -val)
            {
                UserSkillData skill = player.PlayerSkills.Get.skillObject( skillId );
                if (skill == null)
                {
                    return true;
                }
                else
                {
                   val = -(int)player.PlayerSkills.Get.getSkill( skillId );
                }
            }

			// A relative change to an existing skill is sent as a delta; an absolute change, or
			// any change to a skill the player lacks, is sent as an absolute value.
			if (cWriter!=null)
			{
                UserSkillData skill = player.PlayerSkills.Get.skillObject( skillId );
				cWriter.field("skill_id", skillId);
                if (relative && skill != null)
                {
                    cWriter.diff_int( "value", val );
                }
                else
                {
                    cWriter.diff_eq( "value", val ); 
                }
			}
			// A new entry starts as relative 0, so the first call is simply added or set below.
			if (!skillChanges.ContainsKey(skillId))
			{
                SkillChange change = new SkillChange();
                change.Value = 0;
                change.relative = true;

                skillChanges.Add(skillId, change );
			}

			if (skillChanges.ContainsKey(skillId))
			{
                SkillChange change;
                change = skillChanges[skillId];
                // Relative calls add and absolute calls replace, and the entry stays relative only
                // while every call was relative: +5 gives 5 relative, then =20 gives 20 absolute,
                // then +3 gives 23 absolute, which apply sets directly.
                change.Value = relative ? change.Value + val : val;
                change.relative = relative && change.relative;
                skillChanges[skillId] = change;
			}
			
			return true;
		}

        public int getMoneyAdded(int type)
        {
            if (moneyAdded.ContainsKey(type))
            {
                return moneyAdded[type] == 0 ? 0 : moneyAdded[type];
            }

            return 0;
        }

        public int GetExperienceAdded()
        {
            // For an absolute experience entry this is the target value rather than an increase.
            if (skillChanges.ContainsKey(EXPERIENCE))
            {
                return skillChanges[EXPERIENCE].Value;
            }
            return 0;
        }


        /// <summary>
        /// These getters return the internal dictionaries themselves, so a caller that modifies
        /// them changes this result and what apply writes.
        /// </summary>
        public Dictionary<int, int> getTotalArtikuls()
        {
            return totalArtikulChange;
        }

        public Dictionary<int, int> getTotalMoneys()
        {
            return totalMoneyChange;
        }

        public Dictionary<string, SkillChange> getTotalSkills()
        {
            return skillChanges;
        }

        /// <summary>
        /// Accumulated skill change; relative says whether Value is a delta or a final value.
        /// </summary>
        public struct SkillChange
        {
            public int Value;
            public bool relative;
        }



		private int _result;
		
		/// <summary>
		/// The added and removed tables keep the two signs apart per key, while the total tables
		/// hold the net sum used by apply and add.
		/// </summary>
		private Dictionary<int, int> moneyAdded;
		private Dictionary<int, int> moneyRemoved;
        private Dictionary<int, int> totalMoneyChange;

        private Dictionary<int, int> artikulsAdded;
        private Dictionary<int, int> artikulsRemoved;

        private Dictionary<int, int> totalArtikulChange;

        private Dictionary<string, SkillChange> skillChanges;

        private HashSet<string> deletedSkills;



        /// <summary>
        /// Merges another result's net money, artikul and skill tables into this one by key; its
        /// added and removed tables and its deleted skills are not read.
        /// </summary>
        public void add( CommandResult command )
        {
            foreach (KeyValuePair<int, int> money in command.getTotalMoneys())
            {
                if (this.totalMoneyChange.ContainsKey( money.Key ))
                {
                    this.totalMoneyChange[money.Key] += money.Value;
                }
                else
                {
                    this.totalMoneyChange.Add( money.Key, money.Value );
                }
            }

            foreach (KeyValuePair<int, int> artikul in command.getTotalArtikuls())
            {
                if (this.totalArtikulChange.ContainsKey( artikul.Key ))
                {
                    this.totalArtikulChange[artikul.Key] += artikul.Value;
                }
                else
                {
                    this.totalArtikulChange.Add( artikul.Key, artikul.Value );
                }
            }

            foreach (KeyValuePair<string, SkillChange> skill in command.getTotalSkills())
            {
                if (this.skillChanges.ContainsKey( skill.Key ))
                {
                    SkillChange newSkill = new SkillChange();
                    newSkill.Value = this.skillChanges[skill.Key].Value + skill.Value.Value;
                    // For a skill present in both results, the values are summed and this result's
                    // relative flag is kept.
                    newSkill.relative = this.skillChanges[skill.Key].relative;
                    this.skillChanges[skill.Key] = newSkill;
                }
                else
                {
                    this.skillChanges.Add( skill.Key, skill.Value );
                }
            }
        }
    }
}
