/// <summary>
/// Penner easing equations: t runs from 0 to d and the result from b (t = 0) to b + c (t = d).
/// None keeps b, so nothing moves.
/// </summary>
public enum Equations
{
	Linear,
	QuartEaseIn,
	QuartEaseOut,
	BackEaseIn,
	None
}

public class TweenCS
{
	public static float tween(Equations e, float t, float b, float c, float d)
	{
		t /= d;
		switch(e)
		{
			case Equations.Linear:
				return c * t + b;
			case Equations.QuartEaseIn:
				return c * t * t * t * t + b;
			case Equations.QuartEaseOut:
				t -= 1f;
				return -c * (t * t * t * t - 1f) + b;
			case Equations.BackEaseIn:
				return c * t * t * (2.70158f * t - 1.70158f) + b;
		}
		return b;
	}
}
