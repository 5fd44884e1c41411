using UnityEngine;
using System.Collections;
[System.Serializable]
public class BtnMultiplayerGameSelect : MonoBehaviour
{	
	private Color color;
	/// <summary>
	/// Stores the base colour of the sibling named "Device". Every sibling is tinted relative to
	/// it.
	/// </summary>
	void Awake()
	{
		foreach (Transform child in transform.parent)
		{
			if (child.gameObject.name != "Device")
			{
				continue;
			}
			color = child.gameObject.renderer.material.color;
			break;
		}
	}
	/// <summary>
	/// Brightness multiplies the base colour, so 100 pushes the channels far above 1 and they
	/// saturate; 1 restores the base colour.
	/// </summary>
	public virtual void OnTouchDown()
	{
		SetBrightness(100);
	}
	public virtual void OnTouchOut()
	{
		SetBrightness(1);
	}
	/// <summary>
	/// Sets all siblings to the same scaled RGB and keeps each one's own alpha.
	/// </summary>
	public virtual void SetBrightness(float value)
	{
		foreach (Transform child in transform.parent)
		{
			if (!child.gameObject.renderer)
			{
				continue;
			}
			float tRed = value * color.r;
			Color tColor = child.gameObject.renderer.material.color;
			tColor.r = tRed;
			child.gameObject.renderer.material.color = tColor;
			float tGreen = value * color.g;
			tColor = child.gameObject.renderer.material.color;
			tColor.g = tGreen;
			child.gameObject.renderer.material.color = tColor;
			float tBlue = value * color.b;
			tColor = child.gameObject.renderer.material.color;
			tColor.b = tBlue;
			child.gameObject.renderer.material.color = tColor;
		}
	}
}
