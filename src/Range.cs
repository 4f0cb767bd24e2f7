/// <summary>
/// Inclusive integer range with tests for int and float values; a float is compared against the
/// integer bounds, so Range(1, 24) admits 24.0 but not 24.5.
/// </summary>
[System.Serializable]
public struct Range
{
    public int start;
    public int end;
    public Range(int _start, int _end)
    {
        start = _start; end = _end;
    }

    public bool IsWithin(int index)
    {
        return index >= start && index <= end;
    }
    public bool IsWithin(float num)
    {
        return num >= start && num <= end;
    }

    public static bool IsWithin(Range range, int index)
    {
        return range.IsWithin(index);
    }
    public static bool IsWithin(Range range, float num)
    {
        return range.IsWithin(num);
    }
}
