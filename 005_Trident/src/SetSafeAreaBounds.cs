/*
 * Each frame it reads the safe area and, when it differs from the last one applied, sets the
 * anchors of every m_Targets rect to that area in normalized screen coordinates. It also rescales
 * and pads the m_HeightTargets. lastSafeArea starts at zero size, so the first Update always
 * applies.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetSafeAreaBounds : MonoBehaviour {

    [SerializeField] RectTransform[] m_Targets;
    [SerializeField] Transform[] m_HeightTargets;

    Rect lastSafeArea = new Rect(0, 0, 0, 0);

    void ApplySafeArea( Rect area ) {
        // Converts pixels to the 0–1 anchor range. For example, an area at y 100 with height 1720
        // on a 1920 screen gives anchor y from about 0.052 to 0.948.
        Vector2 anchorMin = area.position;
        Vector2 anchorMax = area.position + area.size;
        anchorMin.x /= Screen.width;
        anchorMin.y /= Screen.height;
        anchorMax.x /= Screen.width;
        anchorMax.y /= Screen.height;

        foreach (var target in m_Targets) {
            if (target == null) continue;
            target.anchorMin = anchorMin;
            target.anchorMax = anchorMax;
        }
        lastSafeArea = area;
    }

    void ApplySafeAreaHeight( Rect area ) {
        // The foreach casts each Transform to RectTransform, so every non-null entry must be a
        // RectTransform.
        foreach ( RectTransform target in m_HeightTargets ) {
            if ( target == null ) continue;
            // For example, anchorMin.y at 0.1 gives a scale of 0.9; anchorMin.y at 0 leaves the
            // scale at 1 with no extra padding.
            var rate = 1 - target.GetRectTransform().anchorMin.y;
            target.SetScale(rate);

            int adjustX = 0;
            int adjustY = 0;
            if ( rate != 1.0f ) {
                adjustX = 2;
                adjustY = 1;
            }

            var baseSizeX = target.GetWidth();
            var targetSizeX = target.GetWidth() * rate;
            var dw =  baseSizeX - targetSizeX;

            var baseSizeY = target.GetHeight();
            var targetSizeY = target.GetHeight()*rate;
            var dh = baseSizeY - targetSizeY;

            // Half the lost size, rounded up, plus the small adjustment. For example, width 1000
            // at rate 0.9 loses 100, so ww = 50 + 2 = 52, and the offsets grow the rect by 52 on
            // each side.
            var ww = Mathf.CeilToInt( dw / 2.0f ) + adjustX;
            var hh = Mathf.CeilToInt( dh / 2.0f ) + adjustY;

            target.GetRectTransform().offsetMin = new Vector2( -ww, -hh );
            target.GetRectTransform().offsetMax = new Vector2( ww, hh );
        }
    }
    
    void Update() {
        Rect safeArea = SafeAreaPlugin.GetSafeArea();

        if (safeArea != lastSafeArea) {
            ApplySafeArea(safeArea);
            ApplySafeAreaHeight( safeArea );
        }
    }
}
