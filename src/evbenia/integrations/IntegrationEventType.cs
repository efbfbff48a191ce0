/*
 * Integration event kinds, numbered implicitly from AUTH at zero to UNKNOWN at eighteen.
 */
using UnityEngine;

namespace evbenia.integrations 
{			
	public enum IntegrationEventType
	{
		AUTH,
		GAME_AUTH,
		FIRST_RUN,
		OTHER_RUNS,
		LEVEL_UP,			
		ACHIVEMENT,
		LEADEARBOARD,		
		QUEST_COMPLETE,
		COLLECTION,
		COLLECTION_FIN,
		TUTORIAL_STEP,
		UNLOCK_LOCATION,
		BUY_IN_WARDROBE,
		PAY,
		BUY_ITEM,
		SUPPORT_ID,
		LOCK,
		POST,
		UNKNOWN
	};
}
