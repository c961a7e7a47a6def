// Stand-in for UnityEngine.Rect (Unity engine): an axis-aligned 2D rectangle (x, y at the minimum corner, width, height).
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Rect : IEquatable<Rect>
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Rect(Vector2 position, Vector2 size) { x = position.x; y = position.y; width = size.x; height = size.y; }

		public Vector2 position
		{
			get => new Vector2(x, y);
			set { x = value.x; y = value.y; }
		}

		public Vector2 size
		{
			get => new Vector2(width, height);
			set { width = value.x; height = value.y; }
		}

		/// <summary>
		/// center, min and max are read-only here, whereas Unity's Rect lets each be set: setting
		/// center there moves x and y so the rect keeps its size, and setting min or max moves that
		/// corner while the opposite corner stays put.
		/// </summary>
		public Vector2 center => new Vector2(x + width / 2f, y + height / 2f);
		public Vector2 min => new Vector2(xMin, yMin);
		public Vector2 max => new Vector2(xMax, yMax);

		public float xMin
		{
			get => x;
			set { float oldMax = xMax; x = value; width = oldMax - x; }
		}
		public float yMin
		{
			get => y;
			set { float oldMax = yMax; y = value; height = oldMax - y; }
		}
		public float xMax
		{
			get => x + width;
			set => width = value - x;
		}
		public float yMax
		{
			get => y + height;
			set => height = value - y;
		}

		public bool Contains(Vector2 point) =>
			point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;

		public static bool operator ==(Rect a, Rect b) => a.Equals(b);
		public static bool operator !=(Rect a, Rect b) => !a.Equals(b);

		public bool Equals(Rect other) => x.Equals(other.x) && y.Equals(other.y) && width.Equals(other.width) && height.Equals(other.height);
		public override bool Equals(object other) => other is Rect r && Equals(r);
		public override int GetHashCode() => x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1);

		public override string ToString() =>
			"(x:" + x.ToString("F2", CultureInfo.InvariantCulture) + ", y:" + y.ToString("F2", CultureInfo.InvariantCulture) +
			", width:" + width.ToString("F2", CultureInfo.InvariantCulture) + ", height:" + height.ToString("F2", CultureInfo.InvariantCulture) + ")";
	}
}
