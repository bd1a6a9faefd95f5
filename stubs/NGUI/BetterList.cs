// Stand-in for the NGUI UI kit: plain replacement without drawing, see README.
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>NGUI's growable array: <c>buffer</c> holds the items, <c>size</c> how many are used.</summary>
public class BetterList<T> : IEnumerable<T>
{
    public delegate int CompareFunc(T left, T right);

    public T[] buffer;
    public int size;

    public T this[int i]
    {
        get { return buffer[i]; }
        set { buffer[i] = value; }
    }

    public IEnumerator<T> GetEnumerator()
    {
        for (int i = 0; i < size; ++i) yield return buffer[i];
    }

    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

    void Grow()
    {
        T[] next = new T[buffer == null ? 32 : Math.Max(buffer.Length << 1, 32)];
        if (buffer != null && size > 0) Array.Copy(buffer, next, size);
        buffer = next;
    }

    public void Clear() { size = 0; }

    public void Release() { size = 0; buffer = null; }

    public void Add(T item)
    {
        if (buffer == null || size == buffer.Length) Grow();
        buffer[size++] = item;
    }

    public void Insert(int index, T item)
    {
        if (buffer == null || size == buffer.Length) Grow();
        if (index < 0 || index >= size) { Add(item); return; }
        Array.Copy(buffer, index, buffer, index + 1, size - index);
        buffer[index] = item;
        ++size;
    }

    public bool Contains(T item) { return IndexOf(item) != -1; }

    public int IndexOf(T item)
    {
        if (buffer == null) return -1;
        var cmp = EqualityComparer<T>.Default;
        for (int i = 0; i < size; ++i) if (cmp.Equals(buffer[i], item)) return i;
        return -1;
    }

    public bool Remove(T item)
    {
        int i = IndexOf(item);
        if (i < 0) return false;
        RemoveAt(i);
        return true;
    }

    public void RemoveAt(int index)
    {
        if (buffer == null || index < 0 || index >= size) return;
        --size;
        Array.Copy(buffer, index + 1, buffer, index, size - index);
        buffer[size] = default(T);
    }

    public T Pop()
    {
        if (buffer == null || size == 0) return default(T);
        T val = buffer[--size];
        buffer[size] = default(T);
        return val;
    }

    /// <summary>
    /// Returns a new array of the used items and leaves buffer as it was, giving an empty array
    /// when size is 0. NGUI's ToArray trims buffer to size and returns that same array, or null
    /// when the list is empty.
    /// </summary>
    public T[] ToArray()
    {
        T[] arr = new T[size];
        if (size > 0) Array.Copy(buffer, arr, size);
        return arr;
    }

    public void Trim()
    {
        buffer = size > 0 ? ToArray() : null;
    }

    /// <summary>Stable insertion sort, as NGUI's (keeps the order of equal items).</summary>
    public void Sort(CompareFunc comparer)
    {
        for (int i = 1; i < size; ++i)
        {
            T item = buffer[i];
            int j = i - 1;
            while (j >= 0 && comparer(buffer[j], item) > 0) { buffer[j + 1] = buffer[j]; --j; }
            buffer[j + 1] = item;
        }
    }
}
