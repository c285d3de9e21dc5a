/*
 * A mesh effect that adds letter spacing to a UI Text by shifting each character's vertices right
 * in proportion to its index within its rendered line. It re-marks the text generator's line
 * breaks in a copy of the string. It then walks each line character by character, advancing a
 * cursor through the vertex stream six vertices at a time. Lines are offset so that left, centre
 * or right alignment is kept. When rich text handling is on, supported tags do not take a spacing
 * step.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Effects/TextSpacing")]
    public class TextSpacing : BaseMeshEffect
    {
        /// <summary>
        /// 特殊文字は除外する
        /// </summary>
        private const string SupportedTagRegexPatterns = "<b>|</b>|<i>|</i>|<size=.*?>|</size>|<color=.*?>|</color>|<material=.*?>|</material>";

        /// <summary>
        /// 1文字あたりの頂点数
        /// </summary>
        private const int TEXT_VERTICE_NUM = 6;

        /// <summary>
        /// 間隔調整用の定数
        /// </summary>
        private const float OFFSET_RATE = 1000f;

        /// <summary>
        /// 改行位置に挿入する区切り文字列
        /// </summary>
        private const string AUTO_RETURN = "[AUTO]\n";

        [SerializeField]
        private bool m_UseRichText = false;


        [SerializeField]
        private float m_Spacing = 0;

        protected TextSpacing()
        { }

        public float spacing
        {
            get { return m_Spacing; }
            set
            {
                if (m_Spacing == value)
                    return;
                m_Spacing = value;

                // Marking the vertices dirty makes the graphic rebuild its mesh, which calls
                // ModifyMesh with the new spacing.
                if (graphic != null) graphic.SetVerticesDirty();
            }
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
                return;

            var verts = new List<UIVertex>();
            // The stream is expanded to a flat triangle list, edited in place, and written back
            // after clearing the helper.
            vh.GetUIVertexStream(verts);
            ModifyVertices(verts);
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }

        /// <summary>
        /// 頂点の調整
        /// </summary>
        /// <param name="verts"></param>
        public void ModifyVertices(List<UIVertex> verts)
        {
            // Checked again because this method is public and may be called outside ModifyMesh.
            if (!IsActive())
            {
                return;
            }

            var text = GetComponent<Text>();
            if (text == null)
            {
                Debug.LogWarning("LetterSpacing: Missing Text component");
                return;
            }

            var txt = text.text;

            var lines = text.cachedTextGenerator.lines;

            for (var i = 1; i < lines.Count; i++)
            {
                // Each earlier insertion shifts later text by 7 characters, so lines starting at
                // 10 and 20 get markers at 10 and 27.
                txt = txt.Insert(lines[i].startCharIdx + (i - 1) * AUTO_RETURN.Length, AUTO_RETURN);
            }

            var lineTxts = txt.Split(new string[] { AUTO_RETURN }, System.StringSplitOptions.None);

            //1文字あたりの幅
            var spacingPerChar = (spacing * text.fontSize) / OFFSET_RATE;

            // 中央寄せ、右寄せ調整用
            float startOffsetRate = 0f;

            // Spacing is in thousandths of the font size: spacing 50 at size 20 gives 1 unit per
            // character. The line is then shifted back by a share of its total growth: none for
            // left, half for centre, all for right.
            switch (text.alignment)
            {
                case TextAnchor.UpperLeft:
                case TextAnchor.MiddleLeft:
                case TextAnchor.LowerLeft:
                    startOffsetRate = 0;
                    break;
                case TextAnchor.UpperCenter:
                case TextAnchor.MiddleCenter:
                case TextAnchor.LowerCenter:
                    startOffsetRate = 0.5f;
                    break;
                case TextAnchor.UpperRight:
                case TextAnchor.MiddleRight:
                case TextAnchor.LowerRight:
                    startOffsetRate = 1f;
                    break;
            }

            // 現在処理中の頂点index
            int currentVerticeIndex = 0;

            for (var l = 0; l < lineTxts.Length; l++)
            {
                string lineTxt = lineTxts[l];

                // Explicit newlines stay at the end of a piece but are not counted as visible
                // characters.
                int lineCharCount = lineTxt.Replace("\n", string.Empty).Length;

                System.Collections.IEnumerator enumerator = null;
                System.Text.RegularExpressions.Match currentRegexMatch = null;
                if (m_UseRichText && text.supportRichText == true)
                {
                    // On the rich text path the count excludes tag characters, and matches are
                    // consumed in order of position.
                    enumerator = GetRegexMatchedTagCollection(lineTxt, out lineCharCount);
                    currentRegexMatch = null;
                    if (enumerator.MoveNext())
                    {
                        currentRegexMatch = (Match)enumerator.Current;
                    }
                }

                // 文字列の先端に寄せるためのオフセットを計算
                var startOffset = (lineCharCount - 1) * spacingPerChar * startOffsetRate;
                // For the start offset above, take a centred line: 5 characters at 1 unit each
                // would move by 0 to 4, and startOffset 2 turns that into -2 to 2 around the
                // original middle.
                int lineCharIndex = 0;
                for (var ci = 0; ci < lineTxt.Length; ci++)
                {
                    var isReplaceTag = (m_UseRichText && text.supportRichText && currentRegexMatch != null && currentRegexMatch.Index == ci);

                    if (isReplaceTag)
                    {
                        // A tag is jumped over as a whole, and the decrement cancels the increment
                        // at the loop end. The vertex cursor still advances one quad per tag
                        // character.
                        ci += currentRegexMatch.Length - 1;
                        lineCharIndex--;

                        currentVerticeIndex += currentRegexMatch.Length;
                        currentRegexMatch = null;
                        if (enumerator.MoveNext())
                        {
                            currentRegexMatch = (Match)enumerator.Current;
                        }
                    }
                    else
                    {
                        // Each non-tag character, including a trailing newline, uses one quad and
                        // one spacing step.
                        int vertexIndex = currentVerticeIndex * TEXT_VERTICE_NUM;

                        // Stops at the end of the vertex stream. With 60 vertices (10 quads),
                        // cursor 10 needs indices 60 to 65, so the method ends.
                        if (vertexIndex + TEXT_VERTICE_NUM - 1 > verts.Count - 1)
                        {
                            return;
                        }

                        for (int i = 0; i < TEXT_VERTICE_NUM; i++)
                        {
                            var index = vertexIndex + i;

                            var vertex = verts[index];
                            vertex.position += Vector3.right * (spacingPerChar * lineCharIndex - startOffset);
                            verts[index] = vertex;
                        }

                        currentVerticeIndex++;
                    }
                    lineCharIndex++;
                }
            }
        }

        private System.Collections.IEnumerator GetRegexMatchedTagCollection(string line, out int lineLengthWithoutTags)
        {
            // Regex.Matches returns matches left to right, which the caller relies on to meet each
            // tag at its index. "<b>AB</b>" gives tags at 0 and 5 and a visible length of 9 - 7 =
            // 2.
            var matches = Regex.Matches(line, SupportedTagRegexPatterns);
            lineLengthWithoutTags = 0;
            int specialTagCharCount = 0;

            if (matches.Count > 0)
            {
                // リッチテキストタグの文字数分を引いて文字数カウントする
                for (int i = 0; i < matches.Count; i++)
                {
                    specialTagCharCount += matches[i].Length;
                }
            }
            lineLengthWithoutTags = line.Length - specialTagCharCount;

            return matches.GetEnumerator();
        }
    }
}
