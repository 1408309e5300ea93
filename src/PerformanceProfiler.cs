using System;

/// <summary>
/// Tells whether the device counts as high end: one with at least four processor cores.
/// </summary>
public static class PerformanceProfiler
{
    public static bool IsHighEnd
    {
        get
        {
            return Environment.ProcessorCount >= 4;
        }
    }
}
