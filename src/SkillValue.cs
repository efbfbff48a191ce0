/// <summary>
/// One skill an artikul gives at a grade, as PlayerSkills sums them.
/// </summary>
public class SkillValue
{
	public string skillId;
	public int grade;
	public int value;

	public static implicit operator SkillValue(ArtikulSkill skill)
	{
		if (skill == null)
		{
			return null;
		}

		return new SkillValue { skillId = skill.skillId, grade = skill.grade, value = skill.value };
	}
}
