/*
 * Loads tutorials with two unique indexes, id as index 0 and code as index 1, and hangs each
 * tutorial_steps row on the tutorial its TutorialId names.
 */
using evbenia;

public sealed class TutorialIdIndex : HashUniqueIndex<TutorialData, int>
{
	public override int GetIndexField(TutorialData data)
	{
		return data.Id;
	}
}

public sealed class TutorialCodeIndex : HashUniqueIndex<TutorialData, string>
{
	public override string GetIndexField(TutorialData data)
	{
		// A null code is filed as the empty string, and GetTutorialData(string) maps a null query
		// the same way.
		return data.Code ?? string.Empty;
	}
}

[DataStorageMetaInfo("tutorials")]
public sealed class TutorialStorage : AbstractDataStorage<TutorialData>
{
	private static TutorialStorage _instance;

	public static TutorialStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new TutorialStorage();
			}
			return _instance;
		}
	}

	public TutorialStorage()
	{
		AddIndex(new TutorialIdIndex());
		AddIndex(new TutorialCodeIndex());
		// A step whose TutorialId matches no loaded tutorial gets null back as its parent.
		AddSubStorageInfo(new SubStorageMetaInfo("tutorial_steps", typeof(TutorialStep), "steps", (AbstractStorageData data) => SearchItemIntKey(0, ((TutorialStep)data).TutorialId)));
	}

	public TutorialData GetTutorialData(int tutorialId)
	{
		return SearchItemIntKey(0, tutorialId);
	}

	public TutorialData GetTutorialData(string code)
	{
		return SearchItemStringKey(1, code ?? string.Empty);
	}
}
