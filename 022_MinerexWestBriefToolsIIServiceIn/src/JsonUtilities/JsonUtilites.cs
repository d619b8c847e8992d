/*
 * Converts between objects and JSON text by reflection over public properties. JsonStringWriter
 * appends to one StringWriter. It writes null, strings and booleans as JSON scalars, and any other
 * value as an object whose properties are written recursively. JsonParser walks the text with one
 * shared index. It writes the parsed values into the properties of an existing object, using each
 * property's current value as the target for nested objects and arrays. Each Parse call resets the
 * stored text and position.
 */
using System;
using System.IO;
using System.Reflection;
namespace Minerex.West.BriefToolsII.ServiceIntegration.JsonUtilities
{
    public class JsonStringWriter
    {
        /// <summary>
        /// Every Write appends here, so one instance builds one growing text that ToString returns.
        /// </summary>
        StringWriter _writer;
        public JsonStringWriter()
        {
            _writer = new StringWriter();
        }
        public override string ToString()
        {
            return _writer.GetStringBuilder().ToString();
        }
        public void Write(bool value)
        {
            // Boolean.ToString gives True or False; lowering it gives the JSON literals true and
            // false.
            _writer.Write(value.ToString().ToLower());
        }
        public void Write(string value)
        {
            // Wraps the value in quotes and backslash-escapes only embedded double quotes, so a"b
            // is written as "a\"b".
            _writer.Write(String.Format("\"{0}\"", value.Replace("\"", "\\\"")));
        }
        /// <summary>
        /// Picks the output form by runtime type. Null, string and bool become JSON scalars. Any
        /// other value becomes an object of its public properties, and each property value goes
        /// back through Write.
        /// </summary>
        public void Write(object value)
        {
            if (null == value)
            {
                _writer.Write("null");
            }
            else if (value is string)
            {
                Write((string)value);
            }
            else if (value is bool)
            {
                Write((bool)value);
            }
            else
            {
                WriteStartObject();
                WriteMembers(value);
                WriteEndObject();
            }
        }
        private void WriteMembers(object value)
        {

            PropertyInfo[] pi = value.GetType().GetProperties();
            // The flag turns true after the first property, so a comma goes before every property
            // but the first; properties A and B give "A":x,"B":y.
            bool firstTime = false;  //to determine when adding a separator(comma)
            foreach (var prop in pi)
            {
                if (firstTime == false)
                    firstTime = true;
                else
                    _writer.Write(",");
                //writer member name
                WriteMember(prop.Name);
                //writer member value
                Write(prop.GetValue(value, null));
            }
        }
        private void WriteStartObject()
        {
            _writer.Write("{");
        }
        private void WriteEndObject()
        {
            _writer.Write("}");
        }
        private void WriteMember(string name)
        {
            _writer.Write(String.Format("\"{0}\":", name));
        }
    }

    public class JsonParser
    {
        const char OBJECT_START = '{';
        const char OBJECT_END = '}';
        const char PAIR_SPLIT = ':';
        const char START_STRING = '"';
        const char ESCAPE = '\\';
        const char MEMBER_SEP = ',';
        const char ARRAY_START = '[';
        const char ARRAY_END = ']';
        const string NULL = "null";

        /// <summary>
        /// The whole input and the read position; every helper reads through CurToken and advances
        /// with NextToken, so all methods share this cursor.
        /// </summary>
        string _jsonText;
        int _jsonTextIndex;

        /// <summary>
        /// Fills the given object from the text and returns that same instance; the top-level value
        /// must be an object.
        /// </summary>
        public object Parse(string jsonText, object o)
        {
            _jsonText = jsonText;
            _jsonTextIndex = 0;

            ParseObject(o);

            return o;
        }

        private void ParseObject(object o)
        {
            if (!MatchTokenSkipSpaces(OBJECT_START))
            {
                throw new Exception();
            }
            else
            {
                if (!MatchTokenSkipSpaces(OBJECT_END))  //empty object
                {
                    ParseMembers(o);
                }

                // After the pairs, a closing brace is required; anything else raises a plain
                // Exception.
                if (!MatchTokenSkipSpaces(OBJECT_END))
                {
                    throw new Exception();
                }
            }
        }
        private void ParseMembers(object o)
        {
            ParsePair(o);
            // Continues while a comma follows a pair; the first non-comma character stops the loop
            // and is left for the caller's closing-brace check.
            while (MatchTokenSkipSpaces(MEMBER_SEP))
            {
                ParsePair(o);
            }
        }
        private void ParsePair(object o)
        {
            string name = ParseString();

            if (!MatchTokenSkipSpaces(PAIR_SPLIT))
            {
                throw new Exception();
            }

            // The name must match a public property exactly. Its current value is passed in so a
            // nested object or array is filled in place. For a nested object, ParseValue returns
            // that same instance, which is then assigned back.
            object value = ParseValue(o.GetType().GetProperty(name).GetValue(o, null));
            SetObjectMember(o, name, value);
        }

        /// <summary>
        /// Skips whitespace, then consumes the expected character only if it is there; on a
        /// mismatch the cursor stays on the first non-space character.
        /// </summary>
        private bool MatchTokenSkipSpaces(char token)
        {
            SkipSpaces();
            if (CurToken() == token)
            {
                NextToken();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike MatchTokenSkipSpaces, this does not skip whitespace, so spaces inside strings
        /// stay part of the text.
        /// </summary>
        private bool MatchToken(char token)
        {
            if (CurToken() == token)
            {
                NextToken();
                return true;
            }
            return false;
        }

        private void MatchDigit()
        {
            if (!Char.IsDigit(CurToken()))
            {
                throw new Exception();
            }
        }

        private void MatchTokensIgnoreCase(string tokens)
        {
            // Consumes the literal one character at a time ignoring case, so TRUE or Null are
            // accepted; the first mismatch throws.
            for (int i = 0; i < tokens.Length; ++i)
            {
                if (Char.ToLower(tokens[i]) != Char.ToLower(CurToken()))
                {
                    throw new Exception();
                }
                NextToken();
            }

        }
        private void SkipSpaces()
        {
            // Whitespace running to the end of the text makes CurToken index past the string and
            // throw IndexOutOfRangeException.
            while (Char.IsWhiteSpace(CurToken()))
            {
                NextToken();
            }
        }
        private void SetObjectMember(object o, string memberName, object memberValue)
        {
            PropertyInfo pi = o.GetType().GetProperty(memberName);
            pi.SetValue(o, memberValue, null);
        }

        /// <summary>
        /// Dispatches on the first non-space character: quote, brace, bracket, t or f, n in either
        /// case, and anything else is read as a number. The argument is only the target for nested
        /// objects and arrays.
        /// </summary>
        private object ParseValue(object o)
        {
            SkipSpaces();
            switch (CurToken())
            {
                case START_STRING:
                    return ParseString();
                case OBJECT_START:
                    ParseObject(o);
                    return o;
                case ARRAY_START:
                    return ParseArray((object[])o);
                case 'f':
                case 'F':
                case 't':
                case 'T':
                    return ParseBool();
                case 'n':
                case 'N':
                    return ParseNull();
                default:
                    return ParseNumber();
            }
        }

        private object ParseNumber()
        {
            string num = "";
            // Collects characters up to the next structural character, so whitespace before a
            // comma or brace stays in the collected text.
            while (!IsStructureToken(CurToken()))
            {
                num += CurToken();
                NextToken();
            }
            int num1;
            // Values that fit Int32 come back as int, others as decimal; 42 gives an int, while
            // 3.5 or 3000000000 gives a decimal.
            if (Int32.TryParse(num, out num1))
            {
                return num1;
            }
            else
            {
                return Convert.ToDecimal(num);
            }
        }

        private bool ParseBool()
        {
            // Only the first letter picks the literal; the remaining characters must then spell
            // false or true, ignoring case.
            if ('f' == Char.ToLower(CurToken()))
            {
                MatchTokensIgnoreCase("false");
                return false;
            }
            MatchTokensIgnoreCase("true");
            return true;
        }

        private object ParseNull()
        {
            MatchTokensIgnoreCase(NULL);
            return null;
        }

        private object[] ParseArray(object[] array)
        {
            // MatchToken without skipping is enough here because ParseValue already skipped spaces
            // before dispatching.
            if (!MatchToken(ARRAY_START))
            {
                throw new Exception();
            }

            if (MatchTokenSkipSpaces(ARRAY_END))
            {
                return array;
            }
            else
            {
                int index = 0;
                while (!MatchTokenSkipSpaces(ARRAY_END))
                {
                    // Elements overwrite existing slots by position, so the property must already
                    // hold an object[] long enough for every element. Each slot's old value is the
                    // target for a nested object.
                    array[index] = ParseValue(array[index]);
                    ++index;
                }

            }
            return array;
        }

        private string ParseString()
        {
            if (!MatchTokenSkipSpaces(START_STRING))  //string has to begin with "
            {
                throw new Exception();
            }

            string res = "";
            // Reads until an unescaped closing quote; the opening quote was consumed above.
            while (!MatchToken(START_STRING))
            {
                if (MatchToken(ESCAPE))
                {
                    // The cursor is on the character after the backslash. Each case appends what
                    // that escape means, and the NextToken after the switch steps past it.
                    switch (CurToken())
                    {
                        case '"':
                            res += '"';
                            break;
                        case '\\':
                            res += '\\';
                            break;
                        case '/':
                            res += '/';
                            break;
                        case 'b':
                            res += '\b';
                            break;
                        case 'f':
                            res += '\f';
                            break;
                        case 'n':
                            res += '\n';
                            break;
                        case 'r':
                            res += '\r';
                            break;
                        case 't':
                            res += '\t';
                            break;
                        case 'u':
                            string textValue = "";
                            NextToken();
                            textValue += CurToken();
                            NextToken();
                            textValue += CurToken();
                            NextToken();
                            textValue += CurToken();
                            NextToken();
                            textValue += CurToken();
                            res += Char.ConvertFromUtf32(Convert.ToInt32("0x" + textValue, 16));
                            break;
                        default:
                            throw new Exception();
                    }
                    NextToken();
                }
                else
                {
                    //In spec, control chars (0x00 through 0x1F) may not be in the string
                    //Might have a HT/DEL in there, so need to also check for these chars below
                    if (Char.IsControl(CurToken()))
                    {
                        throw new Exception();
                    }
                    res += CurToken();
                    NextToken();
                }
            }
            return res;

        }

        private char CurToken()
        {
            // There is no bounds check, so reading past the end of the text throws
            // IndexOutOfRangeException.
            return _jsonText[_jsonTextIndex];
        }

        private void NextToken()
        {
            ++_jsonTextIndex;
        }

        private bool IsStructureToken(char token)
        {
            // Only ParseNumber uses this, to find where a number ends; whitespace is not among
            // these characters.
            switch (token)
            {
                case OBJECT_START:
                case OBJECT_END:
                case PAIR_SPLIT:
                case START_STRING:
                case ESCAPE:
                case MEMBER_SEP:
                case ARRAY_START:
                case ARRAY_END:
                    return true;
                default:
                    return false;

            }
        }
    }

}
