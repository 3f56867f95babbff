// Stand-in for UnityEngine.RectOffset (Unity engine): left/right/top/bottom padding and its sums.
using System;

namespace UnityEngine
{
	[Serializable]
	public class RectOffset
	{
		public int left;
		public int right;
		public int top;
		public int bottom;

		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}
}
