// Stand-in for the community easing helper's curve shapes (headless stand-in).
public enum EasingType
{
	Linear,
	Sine,
	Cubic
}
