/*
 * Wraps a hue, saturation and value triple and converts it to and from a Unity Color through
 * Unity's own RGB/HSV conversion methods.
 */
using UnityEngine;

public class ColorHsv
{
	public ColorHsv()
	{}
	
	public ColorHsv(float h, float s, float v)
	{
		H = h;
		S = s;
		V = v;
	}
	
	public float H { get; set; }
	
	public float S { get; set; }
	
	public float V { get; set; }
	
	public static ColorHsv RGBToHSV(Color color)
	{
		float h, s, v;
		Color.RGBToHSV(color, out h, out s, out v);
		
		return new ColorHsv(h, s, v);
	}
	
	public static Color HSVToRGB(ColorHsv hsv)
	{
		return Color.HSVToRGB(hsv.H, hsv.S, hsv.V);
	}
}
