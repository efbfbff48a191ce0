using System.Collections.Generic;

/// <summary>
/// Dresses the hero preview of one screen mode: the player's own gear, an enemy's gear during
/// PvP, or a set shown for preview. The preview is kept as the list of shown artikul ids.
/// </summary>
public class EquipmentManager
{
	public enum EquipManagerMode
	{
		MapMode = 0
	}

	private static readonly Dictionary<EquipManagerMode, EquipmentManager> _managers = new Dictionary<EquipManagerMode, EquipmentManager>();

	private readonly List<int> _shownItems = new List<int>();

	private bool _isEnemyGear;

	public static EquipmentManager Get(EquipManagerMode mode)
	{
		EquipmentManager manager;

		if (!_managers.TryGetValue(mode, out manager))
		{
			manager = new EquipmentManager();
			_managers.Add(mode, manager);
		}

		return manager;
	}

	/// <summary>
	/// Shows the player's own gear again.
	/// </summary>
	public void EquipItems()
	{
		_isEnemyGear = false;
		_shownItems.Clear();
	}

	public void EquipEnemyItems(List<int> enemyItems)
	{
		_shownItems.Clear();

		if (enemyItems == null)
		{
			_isEnemyGear = false;
			return;
		}

		_isEnemyGear = true;
		_shownItems.AddRange(enemyItems);
	}

	public void RemoveEnemyGears()
	{
		if (_isEnemyGear)
		{
			EquipItems();
		}
	}

	public void ShowPreviewSet(List<int> artikulIds)
	{
		_isEnemyGear = false;
		_shownItems.Clear();

		if (artikulIds != null)
		{
			_shownItems.AddRange(artikulIds);
		}
	}
}
