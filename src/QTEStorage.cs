using System.Collections.Generic;
using evbenia;

public sealed class QTEAbilityIndex : HashIndex<QTEData, int>
{
	public override int GetIndexField(QTEData data)
	{
		return data.abilityId;
	}
}

/// <summary>
/// The quick-time buttons of the abilities.
/// </summary>
[DataStorageMetaInfo("qte")]
public sealed class QTEStorage : AbstractDataStorage<QTEData>
{
	private static QTEStorage _instance;

	public static QTEStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new QTEStorage();
			}
			return _instance;
		}
	}

	public QTEStorage()
	{
		AddIndex(new QTEAbilityIndex());
	}

	/// <summary>
	/// The ability's buttons in table order, null when it has none.
	/// </summary>
	public List<QTEData> GetAbilityQTE(int abilityId)
	{
		return SearchList<int>(0, abilityId);
	}
}
