/*
 * Keeps objects packed at the front of a fixed-size array, with _index marking the last occupied
 * slot so every loop and bounds check covers only 0 through _index. Lookup, removal by value,
 * comparison and cloning call each item's own isMatch or clone method by name through late
 * binding, so stored objects must expose those methods, as Song does.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Runtime.CompilerServices;

namespace WS4000
{
    // A disorganized collection.

    // It is designed to be fixed max size with bounded indexing.

    // Objects are appended to the end and concevtually "bubble-up" when removed.

    // It contians a 'find' method so custom objects can define an 'isMatch' method to support
    // arbitrary lookups.
    [Serializable]
    public class ObjCollection : ICloneable
    {
        object[] _items;
        /// <summary>
        /// Index of the last stored item, so the count is _index + 1 and -1 means empty.
        /// </summary>
        int _index;

        public ObjCollection(Int32 maxNum)
        {                         // 0 to maxNum - 1 (maxNum total)
            _items = new object[maxNum - 1 + 1];
            _index = -1;   // tracks the last set item for iterating through the collection
        }

        public ObjCollection() // default of 1
        {
            _index = -1;
            _items = new object[1];
        }

        public int capacity()
        {
            return _items.GetUpperBound(0) + 1;
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        private object MemberwiseClone()
        {
            // create new instance
            var objValue = new ObjCollection();
            objValue._index = this._index;
            objValue._items = new object[this._items.GetUpperBound(0) + 1];
            var loopTo = this._index;
            // Each live item's clone method is found by name at run time; an item without one
            // makes the call fail.
            for (int i = 0, loopTo1 = loopTo; i <= loopTo1; i++)
                objValue._items[i] = NewLateBinding.LateGet(this._items[i], null, "clone", new object[0], null, null, null);
            return objValue;
        }

        public void add(object o)
        {
            // When the array is full the object is dropped without any error or return value.
            if (!isFull()) // add to end of list
            {
                _index += 1;
                _items[_index] = o;
            }
        }

        public void clear()
        {
            _index = -1;
            Array.Clear(_items, 0, _items.Length);
        }

        public bool objExists(object obj)
        {
            return find(obj) != null;
        }

        /// <summary>
        /// Matches only when both hold the same count and each item in o accepts, through its
        /// isMatch, the item at the same position here, so order matters.
        /// </summary>
        public bool isMatch(ObjCollection o)
        {
            if (_index == o._index)
            {
                var loopTo = _index;
                for (int i = 0, loopTo1 = loopTo; i <= loopTo1; i++)
                {
                    object t1 = o._items[i];
                    object[] arg = new object[] { _items[i] };
                    // CopyBack lets the late-bound call write its by-reference argument back into
                    // this slot.
                    bool[] CopyBack = new bool[] { true };
                    var result = NewLateBinding.LateGet(t1, null, "isMatch", arg, null, null, CopyBack);
                    if (CopyBack[0])
                        _items[i] = RuntimeHelpers.GetObjectValue(arg[0]);
                    if (!Conversions.ToBoolean(RuntimeHelpers.GetObjectValue(result)))
                        return false;
                }

                return true;
            }
            else
                return false;
        }

        public void setEqual(ObjCollection other)
        {
            _index = other._index;
            var loopTo = _index;
            for (int i = 0, loopTo1 = loopTo; i <= loopTo1; i++)
                _items[i] = other._items[i];
        }

        /// <summary>
        /// The argument decides the match: its isMatch is called with each stored item in order and
        /// the first accepted item is returned, or null if none, so a probe such as a Song for the
        /// same file returns the stored instance.
        /// </summary>
        public object find(object o)
        {
            var loopTo = _index;
            for (int i = 0, loopTo1 = loopTo; i <= loopTo1; i++)
            {
                object t1 = o;
                object[] arg = new object[] { _items[i] };
                bool[] CopyBack = new bool[] { true };
                var result = NewLateBinding.LateGet(t1, null, "isMatch", arg, null, null, CopyBack);
                if (CopyBack[0])
                    _items[i] = RuntimeHelpers.GetObjectValue(arg[0]);
                if (Conversions.ToBoolean(result))
                    return _items[i];
            }

            return null;
        }

        public object getObj(int num)
        {
            if (indexInRange(num))
                return _items[num];
            else
                return null;
        }

        public bool isFull()
        {
            return _index == _items.GetUpperBound(0);
        }

        public bool isEmpty()
        {
            return _index == -1;
        }

        public int last()
        {
            return _index;
        }

        bool indexInRange(int num)
        {
            if (num >= 0 & num <= _index)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Swaps with the previous item; index 0 and out-of-range indexes do nothing, and moveDown
        /// mirrors this.
        /// </summary>
        public void moveUp(int num)
        {
            if (indexInRange(num) && num > 0)
            {
                var tempObj = _items[num];
                _items[num] = _items[num - 1];
                _items[num - 1] = tempObj;
            }
        }

        // re-order collection after removal
        public void remove(int num)
        {
            if (!indexInRange(num))
                return;
            // Shifts each later item down one slot: with A, B, C and _index 2, remove(0) gives B,
            // C, C, then the old last slot is nulled and _index becomes 1.
            var loopTo = _index - 1;
            for (int i = num, loopTo1 = loopTo; i <= loopTo1; i++)
                _items[i] = _items[i + 1];
            _items[_index] = null;
            _index -= 1;
        }

        /// <summary>
        /// Unlike find, each stored item's isMatch is called with o, and only the first match is
        /// removed.
        /// </summary>
        public void remove(object o)
        {
            var loopTo = _index;
            for (int i = 0, loopTo1 = loopTo; i <= loopTo1; i++)
            {
                var t = _items[i];
                object[] arg = new object[] { o };
                bool[] CopyBack = new bool[] { true };
                var result = NewLateBinding.LateGet(t, null, "ismatch", arg, null, null, CopyBack);
                if (CopyBack[0])
                    o = RuntimeHelpers.GetObjectValue(arg[0]);
                if (Conversions.ToBoolean(result))
                {
                    remove(i);
                    return;
                }
            }
        }

        public void moveDown(int num)
        {
            if (indexInRange(num) & num < _index)
            {
                var tempObj = _items[num];
                _items[num] = _items[num + 1];
                _items[num + 1] = tempObj;
            }
        }

        // numeric garbage collection
        public void Sort()
        {
            // Array.Sort compares the objects themselves, so the items must be mutually
            // comparable; the default comparer puts nulls first, so a non-null first slot means
            // the array is already packed.
            Array.Sort(_items);
            if (_items[0] != null)
                return;
            // Moves the non-null items to the front in sorted order: with capacity 4 holding 3 and
            // 1, the sort gives null, null, 1, 3 and this loop turns it into 1, 3, null, null, so
            // _index stays valid.
            var lowestIndex = -1;
            var loopTo = _items.GetUpperBound(0);
            for (int i = 0, loopTo1 = loopTo; i <= loopTo1; i++)
            {
                if (_items[i] != null)
                {
                    lowestIndex += 1;
                    _items[lowestIndex] = _items[i];
                    _items[i] = null;
                }
            }
        }
    }
}
