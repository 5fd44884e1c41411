/*
 * Picks one frame of a 3-column, 5-row sprite sheet to match the parent's horizontal scale, and
 * shows it by setting the material's texture offset and scale. Every frame, Update turns the
 * parent's x scale into a power value, playAnimation turns that power into a row and column, and
 * renderAnimation turns the row and column into UV coordinates.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimationArrow : MonoBehaviour
{
	private int uvAnimationTileX = 3, uvAnimationTileY = 5;
	private Vector2 spriteSize;
	private int spriteRow, spriteColumn;

	public virtual void Awake()
	{
		spriteSize = new Vector2(1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
	}

	public virtual void Update()
	{
		float power = transform.parent.localScale.x * 100;

		playAnimation(power);
	}

	public virtual void playAnimation(float power)
	{
		float diff = 0;

		if (power <= 20.0f)
		{
			spriteRow = 0;
			diff = 20.0f - power;
		}
		else if (power <= 40.0f)
		{
			spriteRow = 1;
			diff = 40.0f - power;
		}
		else if (power <= 60.0f)
		{
			spriteRow = 2;
			diff = 60.0f - power;
		}
		else if (power <= 80.0f)
		{
			spriteRow = 3;
			diff = 80.0f - power;
		}
		else
		{
			spriteRow = 4;
			diff = 100.0f - power;
		}

		// Each 20-point band is split into thirds by how far power sits below the band's top. For
		// example, power 35 gives row 1 and diff 5, so column 2. Power 22 gives diff 18, so column
		// 0.
		if (diff <= 6.6f)
			spriteColumn = 2;
		else if (diff <= 13.2f)
			spriteColumn = 1;
		else
			spriteColumn = 0;

		renderAnimation();
	}

	public virtual void renderAnimation()
	{
		// Row 0 is drawn at the top of the texture. With spriteSize.y at 0.2, row 1 gets a y
		// offset of 1 - 0.2 - 0.2 = 0.6.
		Vector2 offset = new Vector2(spriteColumn * spriteSize.x, 1.0f - spriteSize.y - spriteRow * spriteSize.y);

		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", offset);
		GetComponent<Renderer>().material.SetTextureScale("_MainTex", spriteSize);
	}
}
