/*
 * Quest categories; Story aliases STORY, and QUEST_TYPE_MAX and NONE both equal minus one.
 */
using evbenia;
using player;

public enum QuestType
{
	NORMAL 				= 1,
	STORY 				= 2,
	Story 				= STORY,
	RND 				= 3,
	SIDE 				= 4,
	QUEST_TYPE_MAX 		=-1,
	EVENT 				=-2,
	NONE 				=-1
}
