// Replaces the HSBColor script the game uses, written from its callers: hue, saturation, brightness.
using System;
using UnityEngine;

public struct HSBColor {
	public float h, s, b;

	public HSBColor(float h, float s, float b) {
		this.h = h;
		this.s = s;
		this.b = b;
	}

	public static HSBColor FromColor(Color c) {
		float max = Math.Max(c.r, Math.Max(c.g, c.b)), range = max - Math.Min(c.r, Math.Min(c.g, c.b));
		float hue = range == 0 ? 0 : max == c.r ? (c.g - c.b) / range : max == c.g ? (c.b - c.r) / range + 2 : (c.r - c.g) / range + 4;
		return new((hue / 6 + 1) % 1, max == 0 ? 0 : range / max, max);
	}

	/// <summary>The RGB colour, alpha 1.</summary>
	public Color ToColor() {
		return new(Channel(5), Channel(3), Channel(1));
	}

	float Channel(float n) {
		float k = (n + h * 6) % 6;
		return b - b * s * Mathf.Clamp(Math.Min(k, 4 - k), 0, 1);
	}
}
