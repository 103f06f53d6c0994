/*
 * Blends between two or four stored values over a fixed duration with a caller-supplied delegate;
 * each Step adds time, turns progress into a 0..1 amount and returns the blend.
 */
using System;

internal sealed class Interpolator<T>
{
    private double elapsed;
    private double duration;
    private T point0;
    private T point1;
    private T point2;
    private T point3;
    private TwoPointBlend twoPointBlend;
    private FourPointBlend fourPointBlend;

    public Interpolator(T from, T to, TwoPointBlend blend, double duration)
    {
        this.point0 = from;
        this.point1 = to;
        this.twoPointBlend = blend;
        this.duration = duration;
    }

    public Interpolator(T p0, T p1, T p2, T p3, FourPointBlend blend, double duration)
    {
        this.point0 = p0;
        this.point1 = p1;
        this.point2 = p2;
        this.point3 = p3;
        this.fourPointBlend = blend;
        this.duration = duration;
    }

    public bool IsComplete()
    {
        // Strictly greater, so when elapsed equals duration, Step already returns the end blend
        // while this still reports false.
        return (this.elapsed > this.duration);
    }

    public T Step(double elapsedTime, T current)
    {
        this.elapsed += elapsedTime;
        // Example: with duration 2, three steps of 0.5 give 0.75, and past 2 the amount stays at
        // 1.
        float amount = (float) Math.Min((double) (this.elapsed / this.duration), (double) 1.0);
        if (this.twoPointBlend != null)
        {
            return this.twoPointBlend(this.point0, this.point1, amount);
        }
        if (this.fourPointBlend != null)
        {
            return this.fourPointBlend(this.point0, this.point1, this.point2, this.point3, amount);
        }
        // Reached only when the chosen constructor was given a null delegate.
        return this.point0;
    }

    public delegate T TwoPointBlend(T from, T to, float amount);

    public delegate T FourPointBlend(T p0, T p1, T p2, T p3, float amount);
}
