/*
 * Declares the four states of a camera shake: fading in, fading out, sustained and inactive.
 */
namespace  EZCameraShake
{
	public enum CameraShakeState { FadingIn, FadingOut, Sustained, Inactive };
}
