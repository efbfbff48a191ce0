/*
 * Keeps the player's tutorial rows, unique on Id and on TutorialId, in one shared instance made on
 * first use of Get. GetTutorial looks a row up by TutorialId through the second index and gives
 * null when the tutorial has no row.
 */
using evbenia;

public sealed class UserTutorialIdIndex : HashUniqueIndex<UserTutorialData, int>
{
	public override int GetIndexField(UserTutorialData data)
	{
		return data.Id;
	}
}

public sealed class UserTutorialTutorialIdIndex : HashUniqueIndex<UserTutorialData, int>
{
	public override int GetIndexField(UserTutorialData data)
	{
		return data.TutorialId;
	}
}

[DataStorageMetaInfo("user_tutorials")]
public sealed class UserTutorialsStorage : AbstractWriteableStorage<UserTutorialData>
{
	private static UserTutorialsStorage _instance;

	public static UserTutorialsStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserTutorialsStorage();
			}
			return _instance;
		}
	}

	public UserTutorialsStorage()
	{
		AddIndex(new UserTutorialIdIndex());
		AddIndex(new UserTutorialTutorialIdIndex());
	}

	public UserTutorialData GetTutorial(int tutorialId)
	{
		return SearchItemIntKey(1, tutorialId);
	}
}
