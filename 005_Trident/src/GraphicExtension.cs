/*
 * Changes only a Graphic's alpha, writing the copied color back.
 */
using UnityEngine.UI;

public static class GraphicExtension
{
	public static void SetAlpha(this Graphic graphic, float alpha)
	{
		var color = graphic.color;
		color.a = alpha;
		graphic.color = color;
	}
}
