/*
 * A List of cloneable items whose Clone builds a new list of the same capacity holding each item's
 * own Clone, while AsList hands back this same instance rather than a copy.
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

    object ICloneable.Clone()
    {
        return this.DeepClone();
    }

    public CloneableList<T> DeepClone()
    {
        CloneableList<T> copy = new CloneableList<T>(base.Capacity);
        foreach (T t in this)
        {
            copy.Add((T)((object)t.Clone()));
        }
        return copy;
    }

    public List<T> AsList()
    {
        return this;
    }
}
