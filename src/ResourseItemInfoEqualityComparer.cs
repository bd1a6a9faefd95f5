/*
 * Treats two ResourseItemInfo objects as equal when their ResourseRelativePath strings match
 * exactly (ordinal comparison), so hashed collections and Distinct collapse resources by path. Two
 * nulls count as equal, and null hashes to 0.
 */
using System.Collections;
using System.Collections.Generic;

public class ResourseItemInfoEqualityComparer : IEqualityComparer<ResourseItemInfo>
{
    public ResourseItemInfoEqualityComparer()
    {
    }

    public bool Equals(ResourseItemInfo x, ResourseItemInfo y)
    {
        if (x == null && y == null)
        {
            return true;
        }
        if (x != null && y != null)
        {
            return x.ResourseRelativePath == y.ResourseRelativePath;
        }
        return false;
    }

    public int GetHashCode(ResourseItemInfo obj)
    {
        if (obj == null)
        {
            return 0;
        }
        // The hash comes from the same path used in Equals, so equal items always hash alike.
        return obj.ResourseRelativePath.GetHashCode();
    }
}
