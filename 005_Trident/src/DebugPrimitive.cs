/*
 * Defines the queued 2D shapes that DebugManager draws in OnRenderObject; each class keeps its own
 * vertices and color and emits them through Unity's GL immediate mode in Draw. The manager sets
 * the material pass and the pixel matrix before calling Draw, so every class writes vertices
 * straight in screen pixels and ignores its mat argument.
 */
using UnityEngine;

/// <summary>
/// デバッグプリミティブデータ
/// </summary>
class DbgLine2D : DbgPrimitive
{
    /// <summary>
    /// Set in DebugManager.DrawLine2D, with z always 0.
    /// </summary>
    public Vector3 m_Pos1 { get; set; }
    public Vector3 m_Pos2 { get; set; }

    public override void Draw(Material mat)
    {
        GL.Begin(GL.LINES);
        GL.Color(m_Color);
        GL.Vertex( m_Pos1 );
        GL.Vertex( m_Pos2 );
        GL.End();
    }
}

/// <summary>
/// デバッグプリミティブデータ
/// </summary>
class DbgLineRect2D : DbgPrimitive
{
    public Vector3 m_Pos1 { get; set; }
    public Vector3 m_Pos2 { get; set; }
    public Vector3 m_Pos3 { get; set; }
    public Vector3 m_Pos4 { get; set; }

    public override void Draw(Material mat)
    {
        // Eight vertices make four separate segments: bottom 1-4, left 1-2, right 4-3, top 2-3.
        GL.Begin(GL.LINES);
        GL.Color(m_Color);
        GL.Vertex(m_Pos1);
        GL.Vertex(m_Pos4);
        GL.Vertex(m_Pos1);
        GL.Vertex(m_Pos2);
        GL.Vertex(m_Pos4);
        GL.Vertex(m_Pos3);
        GL.Vertex(m_Pos2);
        GL.Vertex(m_Pos3);

        GL.End();
    }
}

/// <summary>
/// デバッグプリミティブデータ
/// </summary>
class DbgRect2D : DbgPrimitive
{
    public Vector3 m_Pos1 { get; set; }
    public Vector3 m_Pos2 { get; set; }
    public Vector3 m_Pos3 { get; set; }
    public Vector3 m_Pos4 { get; set; }


    public override void Draw(Material mat)
    {
        // Corners go in order around the rectangle, as a quad requires.
        GL.Begin(GL.QUADS);
        GL.Color(m_Color);
        GL.Vertex(m_Pos1);
        GL.Vertex(m_Pos2);
        GL.Vertex(m_Pos3);
        GL.Vertex(m_Pos4);
        GL.End();
    }
}

/// <summary>
/// デバッグプリミティブデータ
/// </summary>
class DbgLineCircle2D : DbgPrimitive
{
    public Vector3 m_Pos { get; set; }
    public float m_fR { get; set; }

    public override void Draw(Material mat)
    {
        GL.Begin(GL.LINES);
        GL.Color(m_Color);

        float fDeg = 0.0f;
        // Twelve steps of 30 degrees each; the last step ends at 360, which closes the ring back
        // at the first point.
        float fAdd = 360.0f / 12.0f;
        for (int cnt=0; cnt < 12; cnt++)
        {
            Vector3 tPos = m_Pos;

            // Example: center (100, 100) with radius 10 starts at (110, 100); the next point is
            // about (108.66, 105).
            tPos.x += Mathf.Cos(UtilMath.DegToRad(fDeg)) * m_fR;
            tPos.y += Mathf.Sin(UtilMath.DegToRad(fDeg)) * m_fR;

            GL.Vertex(tPos);

            Vector3 tNextPos = m_Pos;
            fDeg += fAdd;
            tNextPos.x += Mathf.Cos(UtilMath.DegToRad(fDeg)) * m_fR;
            tNextPos.y += Mathf.Sin(UtilMath.DegToRad(fDeg)) * m_fR;

            // Each segment sends both its ends, so twelve segments take 24 vertices.
            GL.Vertex(tNextPos);
        }
        GL.End();
    }
}

/// <summary>
/// デバッグプリミティブデータ
/// </summary>
class DbgCircle2D : DbgPrimitive
{
    public Vector3 m_Pos { get; set; }
    public float m_fR { get; set; }

    public override void Draw(Material mat)
    {
        GL.Begin(GL.TRIANGLES);
        GL.Color(m_Color);

        float fDeg = 0.0f;
        float fAdd = 360.0f / 12.0f;
        for (int cnt = 0; cnt < 12; cnt++)
        {
            Vector3 tPos = m_Pos;

            tPos.x += Mathf.Cos(UtilMath.DegToRad(fDeg)) * m_fR;
            tPos.y += Mathf.Sin(UtilMath.DegToRad(fDeg)) * m_fR;

            Vector3 tNextPos = m_Pos;
            fDeg += fAdd;
            tNextPos.x += Mathf.Cos(UtilMath.DegToRad(fDeg)) * m_fR;
            tNextPos.y += Mathf.Sin(UtilMath.DegToRad(fDeg)) * m_fR;

            // Each triangle fans out from the center to two neighbouring rim points, given as
            // center, next point, then current point.
            GL.Vertex(m_Pos);
            GL.Vertex(tNextPos);
            GL.Vertex(tPos);
        }
        GL.End();
    }
}
