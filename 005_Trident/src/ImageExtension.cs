/*
 * Image helpers that read the sprite name, empty when none is set; assign a sprite, by default
 * resizing the Image to its native size; or assign a sprite looked up in an atlas by name.
 */
using UnityEngine.UI;
using UnityEngine;

public static class ImageExtension
{
	public static string GetSpriteName(this Image image)
	{
		if (image.sprite == null)
		{
			return string.Empty;
		}
		else
		{
			return image.sprite.name;
		}
	}

	public static void SetSprite(this Image image, Sprite sprite, bool applyNativeSize = true)
	{
		image.sprite = sprite;
		if (applyNativeSize)
		{
			image.SetNativeSize();
		}
	}

	public static void SetSprite(this Image image, UnityUIAtlas atlas, string spriteName, bool applyNativeSize = true)
	{
		image.SetSprite(atlas.GetSprite(spriteName), applyNativeSize);
	}
}
