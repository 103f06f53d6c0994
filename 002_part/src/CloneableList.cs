/*
 * Makes a deep copy of the list: CloneList creates a new list with the same capacity and adds each
 * element's own Clone result, cast back to T.
 */
using System;
using System.Collections.Generic;

internal sealed class CloneableList<T> : List<T>, ICloneable where T : ICloneable
{
    public CloneableList()
    {
    }

    public CloneableList(int capacity) : base(capacity)
    {
    }

    object ICloneable.Clone() => this.CloneList();

    public CloneableList<T> CloneList()
    {
        var destination = new CloneableList<T>(this.Capacity);

        foreach (T t in this)
        {
            destination.Add((T)t.Clone());
        }

        return destination;
    }

    public List<T> AsList() => this;
}
