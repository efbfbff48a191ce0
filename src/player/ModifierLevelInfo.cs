/*
 * Holds a modifier value, a time and an ability id, all set together by the constructor.
 */
using UnityEngine;

namespace player
{
    public sealed class ModifierLevelInfo
    {
        public int modifier;
        public int time;
		public int abilityId;

		public ModifierLevelInfo(int modifier, int time, int abilityId)
		{
			this.modifier = modifier;
			this.time = time;
			this.abilityId = abilityId;
		}

    }
}
