// Stand-in for NGUI's UIInput: keeps its value, shows it on its label, and filters typed characters through onValidate.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public delegate char OnValidate(string text, int charIndex, char addedChar);

	public UILabel label;
	public OnValidate onValidate;

	[SerializeField] private string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			if (label != null)
				label.text = mValue;
		}
	}

	public bool isSelected
	{
		get { return UICamera.selectedObject == gameObject; }
		set
		{
			if (value)
				UICamera.selectedObject = gameObject;
			else if (UICamera.selectedObject == gameObject)
				UICamera.selectedObject = null;
		}
	}

	// Types text at the end of the value, each character passed through onValidate (a returned 0 drops it).
	public void Insert(string text)
	{
		if (string.IsNullOrEmpty(text))
			return;
		System.Text.StringBuilder sb = new System.Text.StringBuilder(mValue);
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c == '\b')
			{
				if (sb.Length > 0)
					sb.Length--;
				continue;
			}
			if (onValidate != null)
				c = onValidate(sb.ToString(), sb.Length, c);
			if (c != 0)
				sb.Append(c);
		}
		value = sb.ToString();
	}
}
