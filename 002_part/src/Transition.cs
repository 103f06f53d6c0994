using System;
using System.Linq;

/// <summary>
/// Interpolates a value between two or four points over a given duration.
/// </summary>
/// <typeparam name="T"></typeparam>
sealed class Transition<T>
{
    public delegate T TwoPointInterpolator(T start, T end, float amount);
	public delegate T FourPointInterpolator(T start, T end, T control1, T control2, float amount);
	private double elapsed; //Time that has passed since the transition started
	private double duration; //Total time over which the transition occurs
	private T start; //Value at the start of the transition
	private T end; //Value at the end of the transition
	private T control1;
	private T control2;
	private TwoPointInterpolator twoPointInterpolator;
	private FourPointInterpolator fourPointInterpolator;


	/// <summary>
	/// This constructor is used for transitions between two values.
	/// </summary>
	/// <param name="startValue"></param>
	/// <param name="endValue"></param>
	/// <param name="interpolator"></param>
	/// <param name="length"></param>
	public Transition(T startValue, T endValue, TwoPointInterpolator interpolator, double length) {
		start = startValue;
		end = endValue;
		twoPointInterpolator = interpolator;
		duration = length;
	}

    public Transition(T startValue, T endValue, T control1Value, T control2Value, FourPointInterpolator interpolator, double length) {
		start = startValue;
		end = endValue;
		control1 = control1Value;
		control2 = control2Value;
		fourPointInterpolator = interpolator;
		duration = length;
	}

	/// <summary>
	/// Returns whether or not the timer for this transition is complete.
	/// </summary>
	/// <returns></returns>
	public bool IsComplete() {
		// Strictly greater, so a transition whose elapsed time exactly equals its duration is not
		// yet complete.
		return elapsed > duration;
	}

	/// <summary>
	/// Returns the value for the next frame. The delta arg is the time between frames, allowing the transition to stay smooth despite frames being dropped.
	/// </summary>
	/// <param name="delta"></param>
	/// <param name="current"></param>
	/// <returns></returns>
	public T GetValue(double delta, T current) {
		// Time builds up across calls. The fraction is capped at 1, so overshooting frames return
		// the end value. For example, duration 2.0 and deltas of 0.5 give 0.25, 0.5, 0.75, 1.0.
		elapsed += delta;
	    float num = (float)Math.Min((elapsed / duration), 1.0);
		
		// The two-point interpolator takes priority. If neither was supplied, the start value is
		// returned every frame. The current argument is never used.
		if (twoPointInterpolator != null) {
			return twoPointInterpolator(start, end, num);
		}
		
		if (fourPointInterpolator != null) {
			return fourPointInterpolator(start, end, control1, control2, num);
		}
		
		return start;
	}
}
