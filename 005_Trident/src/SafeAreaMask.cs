/*
 * Keeps a sprite mask and a black background sprite matched to the device safe area. Each frame it
 * compares screen size, safe area and camera orthographic size with the values used last time. On
 * a change, it turns both sprites off when the safe area covers the whole screen. Otherwise it
 * scales the background to cover the camera view, and sizes and places the mask over the safe area
 * in world units.
 */
using UnityEngine;

public class SafeAreaMask : MonoBehaviour {

	int m_LastScreenWidth;
	int m_LastScreenHeight;
	Rect m_LastSafeArea;
	float m_LastOrthoSize;

	[SerializeField] Camera m_Camera;
	[SerializeField] SpriteRenderer m_BackgroundSprite;
	[SerializeField] SpriteMask m_Mask;

	/// <summary>
	/// 基準比率
	/// </summary>
	const float TARGET_RATE	= 1.0f;

	/// <summary>
	/// 更新確認
	/// </summary>
	bool CheckUpdate() {
		// The comparisons are exact, including on floats, so any change at all triggers a
		// recalculation.
		return m_LastScreenWidth != Screen.width || m_LastScreenHeight != Screen.height || m_LastSafeArea != SafeAreaPlugin.GetSafeArea() || m_LastOrthoSize != m_Camera.orthographicSize;
	}

	/// <summary>
	/// 更新
	/// </summary>
	void UpdateSize() {

		Rect safeArea = SafeAreaPlugin.GetSafeArea();
        // UIと画面が同じ大きさの場合.
		if( safeArea.x == 0.0f && safeArea.y == 0.0f && safeArea.width == Screen.width && safeArea.height == Screen.height ) {
            // スプライトマスク、スプライトレンダラ無効化.
			m_BackgroundSprite.enabled	= false;
			m_Mask.enabled	= false;
		}else {
		    // スプライトマスク、スプライトレンダラ差化.
			m_BackgroundSprite.enabled	= true;
			m_Mask.enabled	= true;

		    // カメラサイズから、カメラ枠サイズ取得.
			float screenHeight	= m_Camera.orthographicSize * 2.0f;
		    // 横幅から、カメラ枠サイズ取得.
			float screenWidth	= Screen.width * screenHeight / Screen.height;

		    // 黒スプライトの初サイズ取得.
			var size	= m_BackgroundSprite.size;
            // dekesuka.
			float scale	= Mathf.Max( screenWidth / size.x, screenHeight / size.y );
			scale	*= TARGET_RATE;
            // 黒スプライトのスケール変更.
			m_BackgroundSprite.transform.localScale	= new Vector3( scale, scale, 1.0f );

		    // スプライトマスクのサイズ取得.
			var maskSize	= m_Mask.sprite.rect.size / m_Mask.sprite.pixelsPerUnit;
			var trans	= m_Mask.transform;
		    // プレイエリアのスケール
			var maskScale	= new Vector3( safeArea.width / Screen.width * screenWidth / maskSize.x, safeArea.height / Screen.height * screenHeight / maskSize.y, 1.0f );
			trans.localScale	= maskScale;
            // プレイエリアのポジション.
			trans.localPosition	= new Vector3(
				-(screenWidth - maskSize.x * maskScale.x) / 2.0f + safeArea.x / Screen.width * screenWidth,
				-(screenHeight - maskSize.y * maskScale.y) / 2.0f + safeArea.y / Screen.height * screenHeight, // バトル画面が上寄りになっています
				0.0f );
		}

		// These are stored after either branch, so unchanged frames skip the work.
		m_LastScreenWidth = Screen.width;
		m_LastScreenHeight = Screen.height;
		m_LastSafeArea = safeArea;
		m_LastOrthoSize = m_Camera.orthographicSize;
	}

	private void Update()
	{
		if( CheckUpdate() ) {
			UpdateSize();
		}
	}
}
