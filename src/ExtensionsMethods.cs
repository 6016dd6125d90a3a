/*
 * Treats two floats as equal when they differ by under one millionth.
 */
using System;

public static class ExtensionsMethods
{
	private const float epsilon = 1e-06f;
	
	public static bool NearEquals(this float a, float b)
	{
		return Math.Abs(a - b) < epsilon;
	}
}
