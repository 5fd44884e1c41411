/*
 * Animates a sprite by moving the texture offset across a grid of frames in a sheet. Init stores
 * the sheet's pixel size, row count and target object, and AddAnimation registers named runs of
 * frames. PlayAnimation selects one run, sets the texture scale to one cell and resizes the object
 * to the cell's pixel size. Each Animate call then advances at most one frame and renders it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
internal class Animation2D
{
	public string name;
	public int row;
	public int column;
	public int frames;
	public float fps;
	public int columnsInRow;
	public bool loop;
}
[Serializable]
public class SpriteSheet : MonoBehaviour
{
	private int width;
	private int height;
	private int columns;
	private int rows;
	private GameObject sprite;
	private Vector2 size;
	private int row;
	private int column;
	private int frame = 1;
	private float time;
	private Animation2D[] animations = new Animation2D[0];
	private Animation2D currentAnimation;
	private bool sentMessage;
	public virtual void Awake()
	{
	}
	public virtual void Init(int w, int h, int r, GameObject s)
	{
		width = w;
		height = h;
		rows = r;
		sprite = s;
	}
	public virtual void Animate()
	{
		if (currentAnimation == null)
		{
			return;
		}
		time += Time.deltaTime;
		// Only one frame step is taken per call, even if several frame intervals have passed; the
		// leftover time carries over.
		float frameRate = (1 / currentAnimation.fps);
		if (time < frameRate)
		{
			return;
		}
		time -= frameRate;
		frame++;
		column++;
		if (frame > currentAnimation.frames)
		{
			if (currentAnimation.loop)
			{
				frame = 1;
				row = currentAnimation.row;
				column = currentAnimation.column;
			}
			else
			{
				// A finished one-shot holds its last frame and sends OnAnimationComplete to its
				// object only once.
				frame -= 1;
				column -= 1;
				if (!sentMessage)
				{
					sentMessage = true;
					gameObject.SendMessage("OnAnimationComplete", currentAnimation.name, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		// Frames run left to right and wrap to the next row; e.g. with 6 columns, column 6 becomes
		// column 0 of the next row.
		if (column >= columns)
		{
			row++;
			column = 0;
		}
		Render();
	}
	public virtual void Render()
	{
		// Texture v grows upward, so row 0 is the top strip: with 2 rows, row 0 gives a y offset
		// of 0.5 and row 1 gives 0.
		Vector2 offset = new Vector2((column * size.x), (1f - size.y - row * size.y));
		sprite.renderer.material.mainTextureOffset = offset;
	}
	public virtual void AddAnimation(string n, int c, int r, int f, int fps, int cnr, bool l)
	{
		List<Animation2D> animationArray = new List<Animation2D>(animations);
		Animation2D animation = new Animation2D();
		animation.name = n;
		animation.column = c;
		animation.row = r;
		animation.frames = f;
		animation.fps = fps;
		animation.columnsInRow = cnr;
		animation.loop = l;
		animationArray.Add(animation);
		animations = animationArray.ToArray();
	}
	public virtual void PlayAnimation(string n)
	{
		Animation2D animation = null;
		if (currentAnimation != null)
		{
			// A request for the animation already playing is ignored while it loops or is
			// unfinished; a finished one-shot restarts.
			if (currentAnimation.name == n && !currentAnimation.loop && !sentMessage)
			{
				return;
			}
			else
			{
				if (currentAnimation.name == n && currentAnimation.loop)
				{
					return;
				}
			}
		}
		int i;
		for (i = 0; i < animations.Length; ++i)
		{
			animation = animations[i];
			if (animation.name == n)
			{
				currentAnimation = animation;
				break;
			}
		}
		row = animation.row;
		column = animation.column;
		time = 0;
		frame = 1;
		sentMessage = false;
		columns = animation.columnsInRow;
		size = new Vector2((1f / columns), (1f / rows));
		sprite.renderer.material.mainTextureScale = size;
		int direction = 1;
		if (sprite.transform.localScale.x < 0)
		{
			direction = -1;
		}
		// Integer division sizes the object to one cell in pixels and keeps any horizontal flip;
		// e.g. 241 / 3 gives 80.
		int scaledWidth = (width / columns) * direction;
		Vector3 scale = sprite.transform.localScale;
		scale.x = scaledWidth;
		sprite.transform.localScale = scale;
		int scaledHeight = (height / rows);
		scale = sprite.transform.localScale;
		scale.y = scaledHeight;
		sprite.transform.localScale = scale;
		Render();
	}
	public virtual string GetCurrentAnimationName()
	{
		return ((currentAnimation == null) ? "none" : currentAnimation.name);
	}
}
