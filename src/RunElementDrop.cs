/*
 * Wraps one dropped-element widget with image and count setters. alpha passes through to the root
 * widget, and txtScale reads the label's x scale and sets an even x/y scale with z fixed at 1.
 */
using UnityEngine;

public class RunElementDrop : MonoBehaviour 
{
	public UIWidget self;
	public UITexture elementImage;
	public UILabel elementLabel;
	public UISprite elementShadow;
	
	public float alpha 
	{ 
		get { return self.alpha; }
		set{ self.alpha = value;	}
	}
	
	public float txtScale 
	{
		get{return elementLabel.transform.localScale.x;}
		set{ ScaleTxt(value);}
	}

	public void SetImage(Texture2D image)
	{
		elementImage.mainTexture = image;
	}

	public void UpdateCount(int value)
	{
		elementLabel.text = value.ToString();	
	}
	
	public void ScaleTxt(float value)
	{
		elementLabel.transform.localScale = new Vector3(value, value, 1f);	
	}
}
