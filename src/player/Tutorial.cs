/*
 * Tutorial step ids with explicit values, plus arrow and NPC orientation codes.
 */
using evbenia;

namespace player
{
	public enum TutorialNumber
	{	
		/// <summary>
		/// Ids are explicit and out of numeric order; HARD_TUTOR is one and the highest is
		/// FARM_QUEST_TV at thirty-two.
		/// </summary>
		COMPLETE_ONE_QUEST = 7,  	
		FIRST_ENTER_LOCATION = 6,	
		FIRST_DEATH_MAIN_HERO = 8, 	
		FIRST_COLLECTION_CHARGE = 10, 
		NOT_COLLECT_FREE_STAR = 9,
		FIRST_ENTER_CHECKROOM = 11,
		FIRST_BUY_LIFE = 12,
		FARM_QUEST = 14,
		COLLECT_ITEM_START = 21,
		GET_COLLECTED_ITEM = 22,
		TAKE_PLAYER_SHIELD = 23,
		REDUCE_CHANCE_DROP_ITEM = 24,
		FIRST_ENTER_CHECKROOM_TV = 27,
		FIRST_ENTER_LOCATION_TV = 25,
		FARM_QUEST_TV = 32,
		HARD_TUTOR = 1,
		/// <summary>
		/// Aliases: COLLECT_ITEM_TUTOR is 21 like COLLECT_ITEM_START, and
		/// START_APPLY_SHIELD_TUTORIAL is 23 like TAKE_PLAYER_SHIELD.
		/// </summary>
		COLLECT_ITEM_TUTOR = COLLECT_ITEM_START,
		START_APPLY_SHIELD_TUTORIAL = TAKE_PLAYER_SHIELD
	}

	public enum TutorialArrowOrientation
	{
		ARROW_LEFT = 9, 
		ARROW_RIGHT = 3, 
		ARROW_UP = 12,   
		ARROW_DOWN = 6	
	}

	public enum NpcOrientation
	{
		/// <summary>
		/// Left and right reuse nine and three, the same values as ARROW_LEFT and ARROW_RIGHT.
		/// </summary>
		LEFT_SIDE = 9,
		RIGHT_SIDE = 3,
		BOTTOM_RIGHT = 5,
		BOTTOM_LEFT = 7
	}

}
