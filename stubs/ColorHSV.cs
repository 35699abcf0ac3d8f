// Stand-in for spacepuppy's ColorHSV (com.spacepuppy), a colour as hue, saturation, value and alpha.
// A real conversion both ways: h, s, v and a are in 0..1, and ToColor wraps a hue that has run past either end.
using System;
using UnityEngine;

namespace com.spacepuppy
{
	public struct ColorHSV
	{
		public float h;
		public float s;
		public float v;
		public float a;

		public ColorHSV(Color c)
		{
			float max = Math.Max(c.r, Math.Max(c.g, c.b));
			float min = Math.Min(c.r, Math.Min(c.g, c.b));
			float delta = max - min;
			float hue = 0f;
			if (delta > 0f)
			{
				if (max == c.r) hue = (c.g - c.b) / delta;
				else if (max == c.g) hue = 2f + (c.b - c.r) / delta;
				else hue = 4f + (c.r - c.g) / delta;
				hue /= 6f;
				if (hue < 0f) hue += 1f;
			}
			h = hue;
			s = max > 0f ? delta / max : 0f;
			v = max;
			a = c.a;
		}

		public static ColorHSV red { get { return new ColorHSV { h = 0f, s = 1f, v = 1f, a = 1f }; } }
		public static ColorHSV blue { get { return new ColorHSV { h = 2f / 3f, s = 1f, v = 1f, a = 1f }; } }

		public static Color ToColor(ColorHSV hsv)
		{
			float hue = (hsv.h - (float)Math.Floor(hsv.h)) * 6f;
			int sector = (int)hue % 6;
			float f = hue - (int)hue;
			float p = hsv.v * (1f - hsv.s);
			float q = hsv.v * (1f - hsv.s * f);
			float t = hsv.v * (1f - hsv.s * (1f - f));
			switch (sector)
			{
				case 0: return new Color(hsv.v, t, p, hsv.a);
				case 1: return new Color(q, hsv.v, p, hsv.a);
				case 2: return new Color(p, hsv.v, t, hsv.a);
				case 3: return new Color(p, q, hsv.v, hsv.a);
				case 4: return new Color(t, p, hsv.v, hsv.a);
				default: return new Color(hsv.v, p, q, hsv.a);
			}
		}
	}
}
