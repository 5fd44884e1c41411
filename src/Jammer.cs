/*
 * Plays a looping three-frame sprite animation at ten frames per second on this object, adding its
 * SpriteSheet at wake and advancing it each unpaused frame.
 */
using System;
using UnityEngine;

[Serializable]
public class Jammer : MonoBehaviour
{
	private SpriteSheet spriteSheet;
	public virtual void Awake()
	{
		spriteSheet = gameObject.AddComponent(typeof(SpriteSheet)) as SpriteSheet;
		spriteSheet.Init(241, 88, 1, gameObject);
		spriteSheet.AddAnimation("Loop", 0, 0, 3, 10, 3, true);
		spriteSheet.PlayAnimation("Loop");
	}
	public virtual void Start()
	{
	}
	public virtual void Update()
	{
		if (Time.timeScale == 0)
		{
			return;
		}
		spriteSheet.Animate();
	}
}
