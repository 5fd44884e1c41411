/*
 * Brightens every sibling renderer while touched. Awake stores the color of the sibling named
 * "Device". Touch down sets each sibling's r, g and b to 100 times that color, and touch out sets
 * them back to 1 times it, leaving each sibling's alpha unchanged.
 */
using UnityEngine;
[System.Serializable]
public class BtnMultiplayerGameSelect : MonoBehaviour
{	
	private Color color;
	void Awake()
	{
		foreach (Transform child in transform.parent)
		{
			if (child.gameObject.name != "Device")
			{
				continue;
			}
			// Without a "Device" sibling the stored color stays all zero, and SetBrightness then
			// turns the siblings black.
			color = child.gameObject.renderer.material.color;
			break;
		}
	}
	public virtual void OnTouchDown()
	{
		SetBrightness(100);
	}
	public virtual void OnTouchOut()
	{
		SetBrightness(1);
	}
	public virtual void SetBrightness(float value)
	{
		foreach (Transform child in transform.parent)
		{
			if (!child.gameObject.renderer)
			{
				continue;
			}
			Color tColor = child.gameObject.renderer.material.color;
			tColor.r = value * color.r;
			child.gameObject.renderer.material.color = tColor;
			tColor = child.gameObject.renderer.material.color;
			tColor.g = value * color.g;
			child.gameObject.renderer.material.color = tColor;
			tColor = child.gameObject.renderer.material.color;
			tColor.b = value * color.b;
			child.gameObject.renderer.material.color = tColor;
		}
	}
}
