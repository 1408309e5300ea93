// Stand-in for UnityEngine.LayerMask (Unity 4.x API): a bit mask of layers, interchangeable with int.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int mask) { return new LayerMask { value = mask }; }
	}
}
