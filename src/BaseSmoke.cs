/*
 * Plays a smoke sprite: the first eight-frame row once as an intro, then the second row in a loop
 * after OnAnimationComplete is received. The object turns itself inactive in Awake and stays
 * hidden until a Base activates it.
 */
using System;
using UnityEngine;

[Serializable]
public class BaseSmoke : MonoBehaviour
{
	private SpriteSheet spriteSheet;

	public virtual void Awake()
	{
		spriteSheet = (SpriteSheet) gameObject.AddComponent(typeof(SpriteSheet));
		spriteSheet.Init(640, 600, 2, gameObject);
		spriteSheet.AddAnimation("Intro", 0, 0, 8, 12, 8, false);
		spriteSheet.AddAnimation("Loop", 0, 1, 8, 8, 8, true);
		spriteSheet.PlayAnimation("Intro");

		gameObject.SetActive(false);
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		spriteSheet.Animate();
	}

	public virtual void OnAnimationComplete(string animation)
	{
		spriteSheet.PlayAnimation("Loop");
	}
}
