/*
 * Records which cut scenes the player has seen: each row files one cutSceneId in unique index 1.
 */
using System.Collections.Generic;
using evbenia;

public sealed class UserCutSceneDataIdIndex : HashUniqueIndex<UserCutSceneData, int>
{
	public override int GetIndexField(UserCutSceneData data)
	{
		return data.Id;
	}
}

public sealed class UserCutSceneDataKeyIndex : HashUniqueIndex<UserCutSceneData, int>
{
	public override int GetIndexField(UserCutSceneData data)
	{
		return data.cutSceneId;
	}
}

[DataStorageMetaInfo("user_cut_scenes")]
public sealed class UserCutScenesStorage : AbstractWriteableStorage<UserCutSceneData>
{
	private static UserCutScenesStorage _instance;

	public static UserCutScenesStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserCutScenesStorage();
			}
			return _instance;
		}
	}

	public UserCutScenesStorage()
	{
		AddIndex(new UserCutSceneDataIdIndex());
		AddIndex(new UserCutSceneDataKeyIndex());
	}

	/// <summary>
	/// True once the cut scene has been played, so it does not play again.
	/// </summary>
	public bool IsCutScenePlaying(int cutSceneId)
	{
		// Whether a row exists is the whole test; nothing else in the row is read.
		return SearchItemIntKey(1, cutSceneId) != null;
	}

	public void Save(int cutSceneId)
	{
		// The early return keeps index 1 at one row per cut scene when Save is called again.
		if (IsCutScenePlaying(cutSceneId))
		{
			return;
		}
		UserCutSceneData data = MakeNewObject();
		data.cutSceneId = cutSceneId;
		SaveObject(data);
	}
}
