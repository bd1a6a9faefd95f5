using System.Collections.Generic;

/// <summary>
/// A pool of reusable objects: Spawn hands out a free one (or a new one) and lists it in
/// usingObjects; Recycle takes it off that list and keeps it for the next Spawn. Objects are not
/// reset here; the owner resets them before recycling.
/// </summary>
public class ObjectPoolUtility<T> where T : class, new()
{
    /// <summary>
    /// The objects handed out and not yet recycled, in the order they were spawned.
    /// </summary>
    public List<T> usingObjects = new List<T>();

    private Stack<T> _freeObjects = new Stack<T>();

    public T Spawn()
    {
        T obj = _freeObjects.Count > 0 ? _freeObjects.Pop() : new T();
        usingObjects.Add(obj);
        return obj;
    }

    public void Recycle(T obj)
    {
        if (usingObjects.Remove(obj))
        {
            _freeObjects.Push(obj);
        }
    }
}
