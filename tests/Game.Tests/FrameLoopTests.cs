using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FrameLoopTests
{
	[Fact]
	public void AnimatedSpritePlaysItsFramesAndTilesInTheFrameLoop()
	{
		Host.Reset();
		ZZSprite sprite = null;
		TextureAnimation tiles = null;
		Host.RegisterScene(0, "Sprites", () =>
		{
			var go = new GameObject("Sprite");
			sprite = go.AddComponent<ZZSprite>();
			sprite.autoPlayAnim = true;
			sprite.animFPS = 8;
			sprite.frames = new List<ZZSprite.ZZFrame>
			{
				new ZZSprite.ZZFrame(),
				new ZZSprite.ZZFrame { localPosition = new Vector3(0, 1, 0) },
				new ZZSprite.ZZFrame { localPosition = new Vector3(0, 2, 0) },
			};
			tiles = go.AddComponent<TextureAnimation>();
			tiles.fps = 8;
		});

		// Frame 1 loads the scene: Awake builds the sprite's mesh and sets the tile scale, Start
		// starts the frame coroutine, which shows frame 1 at once.
		Host.Step(1f / 16);
		Assert.Equal(new Vector3(0, 1, 0), sprite.transform.localPosition);
		Assert.NotNull(sprite.GetComponent<MeshFilter>().mesh);
		Assert.Equal(new Vector2(0.25f, 0.25f), sprite.GetComponent<MeshRenderer>().material.mainTextureScale);
		Assert.Equal(0, tiles.currentTile);

		// At 8 fps and 16 frames a second, the coroutine and Update both advance every second frame.
		Host.Step(1f / 16);
		Host.Step(1f / 16);
		Assert.Equal(new Vector3(0, 2, 0), sprite.transform.localPosition);
		Assert.Equal(1, tiles.currentTile);

		Host.Step(1f / 16);
		Host.Step(1f / 16);
		Assert.Equal(Vector3.zero, sprite.transform.localPosition);
		Assert.Equal(2, tiles.currentTile);
	}
}
