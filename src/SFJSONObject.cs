using System;
using System.Collections;
using Common;


/**
 * A modifiable set of name/value mappings.
*/
public class SFJSONObject
{
    private string ins;
    private char[] cins;
    private int pos;

    /**
     * A map of string to values. Native libraries are not synchronized, so
     * callers must synchronize when using methods that have write side effects 
     * like {@code put()}.
     */
    public Hashtable nameValuePairs = new Hashtable();

    public SFJSONObject()
    {
    }

    /**
     * Creates {@code JSONObject} by parsing the given json string.
     */

    public SFJSONObject(string json)
    {
        JSONTokener tokener = new JSONTokener(json);
        // A top-level value that is not an object leaves nameValuePairs empty.
        Object obj = tokener.nextValue();

        if (obj is SFJSONObject)
        {
            // The parsed table is shared, not copied.
            nameValuePairs = ((SFJSONObject) obj).nameValuePairs;
        }
    }


    public Object get(String name)
    {
        return nameValuePairs[name];
    }

    public void put(string key, object value)
    {
        // Hashtable.Add throws ArgumentException on a key already present, so each key can be put
        // only once.
        nameValuePairs.Add(key, value);
    }
}
