// Replaces the Colorx script the game uses, written from its callers.
using System;
using UnityEngine;

public static class Colorx {
	/// <summary>
	/// Moves t (clamped 0..1) of the way from a to b in hue, saturation and brightness, the hue the
	/// short way round the wheel; alpha in a straight line.
	/// </summary>
	public static Color Slerp(Color a, Color b, float t) {
		t = Mathf.Clamp(t, 0, 1);
		HSBColor from = HSBColor.FromColor(a), to = HSBColor.FromColor(b);
		float turn = to.h - from.h;
		turn -= MathF.Round(turn);
		Color c = new HSBColor((from.h + turn * t + 1) % 1, Mathf.Lerp(from.s, to.s, t), Mathf.Lerp(from.b, to.b, t)).ToColor();
		c.a = Mathf.Lerp(a.a, b.a, t);
		return c;
	}
}
