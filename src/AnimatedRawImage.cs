/*
 * Cycles a RawImage through the render textures given to SetAnimation, going back to the first
 * frame after the last one.
 */
using UnityEngine;
using UnityEngine.UI;


public class AnimatedRawImage : MonoBehaviour {
	RawImage image;
	RenderTexture[] animationTextures;
	int frameIndex = 0;
	float time = 0.0f;
	float timePerFrame = 0.0f;
	int framesPerSeconds = 15;

	void Start() {
		image = gameObject.GetComponent<RawImage>();
	}
	void Update() {
		if (animationTextures == null)
			return;
		
		if (image == null)
			return;


		time += Time.deltaTime;

		if (time >= timePerFrame){
			time = 0;

			image.texture = animationTextures[frameIndex];
			frameIndex += 1;

			if (frameIndex >= animationTextures.Length)
				frameIndex = 0;

		} 
	}

	public void SetAnimation(RenderTexture[] anim, int fps = 25) {
		animationTextures = anim;
		framesPerSeconds = fps;
		timePerFrame     = 1.0f / framesPerSeconds;
		// Starting time at one full frame makes the next Update show a frame at once; for example,
		// 25 fps gives 0.04 seconds per frame.
		time             = timePerFrame;
	}
}
