// Stand-in for the Snowfish channel SDK's JSON tokenizer (companion of SFJSONObject): objects
// become SFJSONObject, arrays ArrayList, numbers long or double, plus strings, bools and null.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

/// <summary>
/// Parses one JSON value from a string, moving a single shared cursor through it. nextValue looks
/// at the first non-blank char and hands off to the object, array, string or bare-literal reader,
/// and each of these calls nextValue again for nested values. Commas or semicolons separate items,
/// and single quotes also delimit strings. An unquoted word that is not null, true, false or a
/// number comes back as a string.
/// </summary>
public class JSONTokener
{
    readonly string _in;
    int _pos;

    public JSONTokener(string json)
    {
        _in = json ?? string.Empty;
    }

    public object nextValue()
    {
        char c = nextClean();
        switch (c)
        {
            case '{':
                return readObject();
            case '[':
                return readArray();
            case '"':
            case '\'':
                return readString(c);
            default:
                _pos--;
                return readLiteral();
        }
    }

    char nextClean()
    {
        while (_pos < _in.Length && char.IsWhiteSpace(_in[_pos]))
        {
            _pos++;
        }
        if (_pos >= _in.Length)
        {
            throw new FormatException("End of input at character " + _pos);
        }
        return _in[_pos++];
    }

    SFJSONObject readObject()
    {
        SFJSONObject result = new SFJSONObject();
        char c = nextClean();
        if (c == '}')
        {
            return result;
        }
        _pos--;
        while (true)
        {
            object name = nextValue();
            if (nextClean() != ':')
            {
                throw new FormatException("Expected ':' after " + name + " at character " + _pos);
            }
            result.nameValuePairs[name.ToString()] = nextValue();
            c = nextClean();
            if (c == '}')
            {
                return result;
            }
            if (c != ',' && c != ';')
            {
                throw new FormatException("Unterminated object at character " + _pos);
            }
        }
    }

    ArrayList readArray()
    {
        ArrayList result = new ArrayList();
        char c = nextClean();
        if (c == ']')
        {
            return result;
        }
        _pos--;
        while (true)
        {
            result.Add(nextValue());
            c = nextClean();
            if (c == ']')
            {
                return result;
            }
            if (c != ',' && c != ';')
            {
                throw new FormatException("Unterminated array at character " + _pos);
            }
        }
    }

    string readString(char quote)
    {
        StringBuilder sb = new StringBuilder();
        while (_pos < _in.Length)
        {
            char c = _in[_pos++];
            if (c == quote)
            {
                return sb.ToString();
            }
            if (c != '\\')
            {
                sb.Append(c);
                continue;
            }
            char e = _in[_pos++];
            switch (e)
            {
                case 'n': sb.Append('\n'); break;
                case 't': sb.Append('\t'); break;
                case 'r': sb.Append('\r'); break;
                case 'b': sb.Append('\b'); break;
                case 'f': sb.Append('\f'); break;
                case 'u':
                    sb.Append((char)Convert.ToInt32(_in.Substring(_pos, 4), 16));
                    _pos += 4;
                    break;
                default: sb.Append(e); break;
            }
        }
        throw new FormatException("Unterminated string");
    }

    object readLiteral()
    {
        int start = _pos;
        while (_pos < _in.Length && ",:]}/\\\"[{;=#".IndexOf(_in[_pos]) < 0 && !char.IsWhiteSpace(_in[_pos]))
        {
            _pos++;
        }
        string literal = _in.Substring(start, _pos - start);
        if (literal.Length == 0)
        {
            throw new FormatException("Expected literal value at character " + _pos);
        }
        switch (literal.ToLowerInvariant())
        {
            case "null": return null;
            case "true": return true;
            case "false": return false;
        }
        long l;
        if (long.TryParse(literal, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
        {
            return l;
        }
        double d;
        if (double.TryParse(literal, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
        {
            return d;
        }
        return literal;
    }
}
