/// <summary>
/// Carries options for opening the collections window; setId defaults to -1.
/// </summary>
public class CollectionsWindowParams
{
	public int setId = -1;
	public int sectionId;
	public int metaQuestId;
	public bool withHelp;
}
