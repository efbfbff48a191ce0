/// <summary>
/// Ids of the trick_grades rows: grades 1 to 3 are the activator zones, FAIL the missed trick.
/// </summary>
public enum TrickGrades
{
	GRADE_1 = 1,
	GRADE_2 = 2,
	GRADE_3 = 3,
	FAIL = 4
}
