// Stand-in for UnityEngine.AnimationCurve (Unity 4.x API): keys and Hermite evaluation between them, clamped at the ends.
using System;

namespace UnityEngine
{
	[Serializable]
	public class AnimationCurve
	{
		/// <summary>
		/// Unlike Unity, whose keys property hands out a copy, this field is the curve's own array,
		/// so changing an element changes the curve.
		/// </summary>
		public Keyframe[] keys = new Keyframe[0];

		public AnimationCurve() { }

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			int i = 1;
			while (i < keys.Length && keys[i].time < time) i++;
			if (i == keys.Length) return keys[i - 1].value;
			Keyframe k0 = keys[i - 1], k1 = keys[i];
			float dt = k1.time - k0.time;
			if (dt <= 0f) return k1.value;
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
			float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * k0.outTangent
				+ (3f * s2 - 2f * s3) * k1.value + (s3 - s2) * dt * k1.inTangent;
		}
	}
}
