// Stand-in for the community easing helper (headless stand-in): maps a 0..1 progress onto an easing curve.
using System;

public static class Easing
{
	/// <summary>Starts slow and speeds up: 0 gives 0, 1 gives 1.</summary>
	public static float EaseIn(float zT, EasingType zType)
	{
		return (float)In(zT, zType);
	}

	/// <summary>Slow at both ends, symmetrical about the middle: 0.5 gives 0.5.</summary>
	public static float EaseInOut(float zT, EasingType zType)
	{
		return (float)InOut(zT, zType);
	}

	public static float EaseInOut(double zT, EasingType zType)
	{
		return (float)InOut(zT, zType);
	}

	private static double In(double zT, EasingType zType)
	{
		switch (zType)
		{
			case EasingType.Sine:
				return 1.0 - Math.Cos(zT * Math.PI * 0.5);
			case EasingType.Cubic:
				return zT * zT * zT;
			default:
				return zT;
		}
	}

	private static double InOut(double zT, EasingType zType)
	{
		// First half is the ease-in curve squeezed into 0..0.5, the second its mirror image.
		if (zT <= 0.5)
		{
			return In(zT * 2.0, zType) * 0.5;
		}
		return 1.0 - In((1.0 - zT) * 2.0, zType) * 0.5;
	}
}
