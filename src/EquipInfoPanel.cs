/*
 * Lists an item's current grade skills as two row-aligned labels, names in one and values in the
 * other. UpdateView rebuilds both columns and sets visible only if at least one row survives
 * filtering. Show then opens and fades in the panel with a TweenAlpha, unless it is hidden by that
 * flag or already active. Hide and the close handler deactivate it.
 */
using System.Text;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class EquipInfoPanel : MonoBehaviour
{
	public UIWidget content;
	public UISprite arrowUp;
	public UISprite arrowDown;
	public UILabel header;
	public UIButton closeButton;
	public UILabel paramsLabel;
	public UILabel valuesLabel;
	
	private bool visible = true;
	private ArtikulData _artikulData;

	private TweenAlpha _tweenAlpha;

	public void UpdateView(ArtikulData artikulData = null)
	{
		if (artikulData != null)
		{
			_artikulData = artikulData;
		}
		if (_artikulData == null)
		{
			return;
		}

		header.text = _artikulData.title;
		
		var dict = player.PlayerEquipmentGrades.GetCurrentGradeSkills(_artikulData);
		var stringBuilder1 = new StringBuilder(1000);
		var stringBuilder2 = new StringBuilder(1000);
		var keys = new List<string>(dict.Keys);
		for (int i = 0; i < keys.Count; i++)
		{
			var paramName = player.PlayerSkills.GetSkillName(keys[i]);
			// Rows with no skill name or a value of zero or less are dropped, e.g. {a:5, b:0}
			// gives one row.
			if (string.IsNullOrEmpty(paramName) || dict[keys[i]] <= 0)
			{
				continue;
			}
			// Newlines go only between rows and into both builders together, so name and value
			// stay on the same line.
			if (stringBuilder1.Length != 0)
			{
				stringBuilder1.Append('\n');
				stringBuilder2.Append('\n');
			}
			stringBuilder1.Append(paramName);
			stringBuilder2.Append(dict[keys[i]]);
		}
		paramsLabel.text = stringBuilder1.ToString();
		valuesLabel.text = stringBuilder2.ToString();
		// With no rows left the flag turns off and Show will not open an empty panel.
		this.visible = !string.IsNullOrEmpty(paramsLabel.text);
	}


	public void Show()
	{
		if (!visible || gameObject.activeSelf)
		{
			return;
		}

		if (_tweenAlpha == null)
		{
			_tweenAlpha = GetComponent<TweenAlpha>();
		}
		RSNGUITools.SetActive(gameObject, true);
		RSNGUITools.SetActive(_tweenAlpha.gameObject, true);

		_tweenAlpha.ResetToBeginning();
		_tweenAlpha.PlayForward();
	}


	public void OnExitClick()
	{
		Hide();
	}


	public void Hide()
	{
		RSNGUITools.SetActive(gameObject, false);
	}
}
