using System;
using System.Collections.Generic;
using UnityEngine;

public static class Interpolate
{
    /// <summary>
    /// Walks a uniform Catmull-Rom spline through the points: each point, then _slices points
    /// between it and the next (0 gives the points themselves). An open curve ends at the last point;
    /// a looped one closes from the last point back to the first and repeats without end.
    /// </summary>
    public static IEnumerable<Vector3> NewCatmullRom(Vector3[] _points, int _slices, bool _loop)
    {
        int _count = _points.Length;
        if (_count == 0)
        {
            yield break;
        }
        int _segments = _loop ? _count : _count - 1;
        do
        {
            for (int i = 0; i < _segments; i++)
            {
                Vector3 _p0 = _points[PointIndex(i - 1, _count, _loop)];
                Vector3 _p1 = _points[i];
                Vector3 _p2 = _points[PointIndex(i + 1, _count, _loop)];
                Vector3 _p3 = _points[PointIndex(i + 2, _count, _loop)];
                for (int j = 0; j <= _slices; j++)
                {
                    yield return CatmullRom(_p0, _p1, _p2, _p3, j / (_slices + 1f));
                }
            }
            if (!_loop)
            {
                yield return _points[_count - 1];
            }
        }
        while (_loop);
    }

    private static int PointIndex(int _index, int _count, bool _loop)
    {
        if (_loop)
        {
            return ((_index % _count) + _count) % _count;
        }
        return Math.Max(0, Math.Min(_index, _count - 1));
    }

    private static Vector3 CatmullRom(Vector3 _p0, Vector3 _p1, Vector3 _p2, Vector3 _p3, float _t)
    {
        float _t2 = _t * _t;
        float _t3 = _t2 * _t;
        return (_p1 * 2f
                + (_p2 - _p0) * _t
                + (_p0 * 2f - _p1 * 5f + _p2 * 4f - _p3) * _t2
                + (_p1 * 3f - _p0 - _p2 * 3f + _p3) * _t3) * 0.5f;
    }
}
