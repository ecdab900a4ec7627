/*
 * Checks three stand-alone behaviours on bare objects or on the end scene: AnimationDetect
 * animating on a tagged contact and then removing itself, the end scene printing the link it
 * opens, and RotateMe turning over time.
 */
using UnityEngine;
using Xunit;

public class ObjectTests : SceneTest
{
	[Fact]
	public void AnimationDetectAnimatesOnItsTagAndGoesAfterDieAfter()
	{
		var detector = new GameObject("Sign");
		detector.AddComponent<BoxCollider2D>();
		var animator = detector.AddComponent<Animator>();
		var detect = detector.AddComponent<AnimationDetect>();
		detect.tagToDetect = "Player";
		detect.dieAfter = 0.5f;
		// The crate has no Player tag, so its contact must not start the animation.
		new GameObject("Crate").AddComponent<BoxCollider2D>();
		Run(1);
		Assert.False(animator.GetBool("animate"));

		new GameObject("Player") { tag = "Player" }.AddComponent<BoxCollider2D>();
		Engine.Step(Frame);
		Assert.True(animator.GetBool("animate"));
		Run(0.45f);
		Assert.True(detector != null);
		Run(0.1f);
		// dieAfter is 0.5 s, so the detector survives 0.45 s and is gone by 0.55 s.
		Assert.True(detector == null);
	}

	[Fact]
	public void HyperlinkOpensItsUrlOnStart()
	{
		Scenes.Load("end");
		Engine.Step(Frame);
		Assert.Contains("Opens https://files.example/s/download/image.png?dl=1", output.ToString());
	}

	[Fact]
	public void RotateMeTurnsAtRotateSpeed()
	{
		var icon = new GameObject("SaveIcon").AddComponent<RotateMe>();
		icon.rotateSpeed = 90;
		Run(2);
		// Turning at 90 degrees per second about x for 2 s gives 180 degrees.
		Assert.Equal(180, icon.transform.eulerAngles.x, 2);
	}
}
