using System;

/// <summary>
/// Packs saved values into one PlayerPrefs string and splits them again. Numbers are written in the
/// current culture, which int.Parse and float.Parse read back; enums are written as their number,
/// which both int.Parse and Enum.Parse read.
/// </summary>
public static class SaveHelper
{
    private const char SEPARATOR = '|';

    public static string BuildStringData(params object[] _values)
    {
        string[] _parts = new string[_values.Length];
        for (int i = 0; i < _values.Length; i++)
        {
            object _value = _values[i];
            _parts[i] = _value is Enum ? ((Enum)_value).ToString("D") : Convert.ToString(_value);
        }
        return string.Join(SEPARATOR.ToString(), _parts);
    }

    public static string[] ExtractStringData(string _data)
    {
        return _data.Split(SEPARATOR);
    }
}
