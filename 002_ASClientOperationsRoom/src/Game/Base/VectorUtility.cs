/*
 * Supplies double-precision 3D and 2D vector value types for game geometry. They provide
 * component-wise arithmetic and comparison operators, dot and cross products, normalization and
 * reflection. Collision queries cover closest points between segments, segment against capped
 * cylinder, point-to-segment and point-to-box squared distance, sphere against box and 2D segment
 * crossing. Each operator receives its struct operands by value, changes that copy and returns it.
 * Serialize writes each component as a 4-byte float, and Deserialize reads that layout back and
 * returns the next offset, so several values can be read from one buffer in sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;

namespace ASClientOperations.Room.Game.Base
{
    /// <summary>
    /// Vector3情報を扱います。
    /// </summary>
    [DataContract]
    public struct Vector3
    {
        //== 静的変数　==//
        public static readonly Vector3 ZERO = new Vector3(0, 0, 0);
        /// <summary>
        /// The segment queries compare squared lengths or a denominator against this to detect
        /// segments that are points and segments parallel to an axis.
        /// </summary>
        public static readonly double EPSHILON = 0.00000001;

        //== 静的メソッド　==//
        /// <summary>
        /// 内積を取得します。
        /// </summary>
        /// <param name="vec1">ベクトル1。</param>
        /// <param name="vec2">ベクトル2。</param>
        /// <returns>内積。</returns>
        public static double Dot(Vector3 vec1, Vector3 vec2)
        {
            return vec1.X * vec2.X + vec1.Y * vec2.Y + vec1.Z * vec2.Z;
        }

        /// <summary>
        ///　外積を取得します。
        /// 　左手系でZが前になるように計算されます。
        /// </summary>
        /// <param name="vec1">ベクトル1</param>
        /// <param name="vec2">ベクトル2</param>
        /// <returns>外積</returns>
        public static Vector3 Cross(Vector3 vec1, Vector3 vec2)
        {
            Vector3 result = new Vector3();
            // Components follow the usual determinant layout; e.g. (1,0,0) and (0,1,0) give
            // (0,0,1), and swapping the arguments negates the result.
            result.X = (vec1.Y * vec2.Z) - (vec2.Y * vec1.Z);
            result.Y = -((vec1.X * vec2.Z) - (vec2.X * vec1.Z));
            result.Z = (vec1.X * vec2.Y) - (vec2.X * vec1.Y);
            return result;
        }

        /// <summary>
        /// クランプします。
        /// </summary>
        /// <param name="n">基準の値。</param>
        /// <param name="min">最低値。</param>
        /// <param name="max">最高値。</param>
        /// <returns>クランプされた値。</returns>
        public static double Clamp(double n, double min, double max)
        {
            // NaN fails both comparisons and is returned unchanged; with min above max, anything
            // below min returns min.
            if (n < min) return min;
            if (n > max) return max;
            return n;
        }

        /// <summary>
        /// セグメント間の最近接点を求める。
        /// </summary>
        /// <param name="p1">線分1</param>
        /// <param name="q1">線分1</param>
        /// <param name="p2">線分2</param>
        /// <param name="q2">線分2</param>
        /// <param name="s">線分1 - 点C1までのクランプされた位置</param>
        /// <param name="t">線分2 - 点C2までのクランプされた位置</param>
        /// <param name="c1">線分1に最も近い点</param>
        /// <param name="c2">線分2に最も近い点</param>
        /// <returns>セグメント同士の最短距離</returns>
        public static double ClosestPtSegmentSegment(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out double s, out double t,
                                                     out Vector3 c1, out Vector3 c2)
        {
            // Segments are parameterised as p1 + d1·s and p2 + d2·t with s and t in [0,1]; the
            // value returned is the squared distance between the two closest points.
            Vector3 d1 = q1 - p1;     // Segment1のDirection
            Vector3 d2 = q2 - p2;     // Segment2のDirection
            Vector3 r  = p1 - p2;
            // a and e are the squared lengths of the two segments; a value at or below EPSHILON
            // marks a segment that has shrunk to a point.
            double a = Dot(d1, d1);
            double e = Dot(d2, d2);
            double f = Dot(d2, r);

            // Both segments are points, so the points themselves are the closest pair.
            if (a <= EPSHILON && e <= EPSHILON)
            {
                s = t = 0f;
                c1 = p1;
                c2 = p2;
                return Dot(c1 - c2, c1 - c2);
            }

            // Only the first segment is a point: t = f / e projects p1 onto the second segment and
            // is then clamped to its ends.
            if (a <= EPSHILON)
            {
                s = 0.0f;
                t = f / e;
                t = Clamp(t, 0.0f, 1.0f);
            }
            else
            {
                double c = Dot(d1, r);

                // Only the second segment is a point: s = -c / a projects p2 onto the first
                // segment.
                if (e <= EPSHILON)
                {
                    t = 0.0f;
                    s = Clamp(-c / a, 0.0f, 1.0f);
                }
                else
                {
                    double b = Dot(d1, d2);
                    // denom is |d1|²|d2|² − (d1·d2)², which is zero when the segments are
                    // parallel; then s = 0 serves as the start because every s is equally far from
                    // the other line.
                    double denom = a * e - b * b;

                    if (denom != 0.0f)
                    {
                        s = Clamp((b * f - c * e) / denom, 0.0f, 1.0f);
                    }
                    else s = 0.0f;

                    // t is the point on the second line closest to c1 for this s; when it leaves
                    // [0,1] it is clamped and s is recomputed for that fixed end.
                    t = (b * s + f) / e;

                    if (t < 0.0f)
                    {
                        t = 0.0f;
                        // Example: p1=(0,0,0), q1=(2,0,0), p2=(1,1,0), q2=(1,3,0) give a=e=4, b=0,
                        // c=f=-2, s=0.5, t=-0.5; t clamps to 0, s stays 0.5, c1=(1,0,0),
                        // c2=(1,1,0), and 1 is returned.
                        s = Clamp(-c / a, 0.0f, 1.0f);
                    }
                    else if (t > 1.0f)
                    {
                        t = 1.0f;
                        // (b − c) / a is the s closest to the second segment's end q2, used once t
                        // is pinned at 1.
                        s = Clamp((b - c) / a, 0.0f, 1.0f);
                    }
                }
            }

            c1 = p1 + d1 * s;
            c2 = p2 + d2 * t;
            return Dot(c1 - c2, c1 - c2);
        }

        /// <summary>
        /// "Real Time Collision Detection"よりの引用。
        /// </summary>
        public static int IntersectSegmentCylinder(Vector3 sa, Vector3 sb, Vector3 p, Vector3 q, double r, out double t)
        {
            // Returns 1 when the segment sa–sb meets the cylinder of radius r around axis p–q,
            // with t the segment parameter of the contact; otherwise it returns 0, and t then
            // carries no result.
            t = 0.0f;
            Vector3 cylinderDir = q - p;
            Vector3 pStartPoint = sa - p;
            Vector3 segmentDir = sb - sa;
            // cylinderDistSquared is the dot of sa−p with the axis, i.e. sa's axial position
            // scaled by axis length: below 0 lies past p, above cylinderLengthSquared lies past q.
            // segmentDistSquared is how that value changes from sa to sb.
            double cylinderDistSquared = Vector3.Dot(pStartPoint, cylinderDir);
            double segmentDistSquared = Vector3.Dot(segmentDir, cylinderDir);
            double cylinderLengthSquared = Vector3.Dot(cylinderDir, cylinderDir);
            // Both sa and sb lie past the end plane through p, so the segment cannot touch the
            // cylinder.
            if (cylinderDistSquared < 0.0f && cylinderDistSquared + segmentDistSquared < 0.0f) return 0; //線分の終点はq側の平面を超えられない。
            // Likewise, both ends past the plane through q is a miss.
            if (cylinderDistSquared > cylinderLengthSquared && cylinderDistSquared + segmentDistSquared > cylinderLengthSquared)
            {
                return 0;
            }
            //cylinder空間で直線のパラメータTを求めていく。
            //(x,y,z) = pointPosition - cylinderStartPos
            //((pointPosition - cylinderStartPos) * cylinderNormalVector)^2 + 
            double segmentLengthSquared = Vector3.Dot(segmentDir, segmentDir);
            double bt = Vector3.Dot(pStartPoint, segmentDir);
            // denom is zero when the segment runs parallel to the axis, and it is the leading
            // coefficient of the quadratic solved below.
            double denom = (cylinderLengthSquared * segmentLengthSquared) - (segmentDistSquared * segmentDistSquared);
            // rsq is |sa−p|² − r², and c is at or below zero exactly when sa lies inside the
            // infinite cylinder around the axis line.
            double rsq = Vector3.Dot(pStartPoint, pStartPoint) - r * r;
            double c = cylinderLengthSquared * rsq - cylinderDistSquared * cylinderDistSquared;
            //セグメントが完全にシリンダーと平行ならオブジェクトへの到達時間を求めて終了。
            if (System.Math.Abs(denom) < EPSHILON)
            {
                // A parallel segment that starts outside the radius stays outside it.
                if (c > 0.0f)
                {
                    return 0;
                }
                else
                {
                    if (cylinderDistSquared < 0.0f)
                    { //Aカプセル側の円に触れている
                        // t here is where the segment reaches the plane through p.
                        t = -bt / segmentLengthSquared;
                    }
                    else if (cylinderDistSquared > cylinderLengthSquared)
                    { //qカプセル側の円に触れている
                        // This parameter is where the segment reaches the plane through q.
                        t = (segmentDistSquared - bt) / segmentLengthSquared;
                    }
                    else
                    { //シリンダー内に点が存在する
                        // sa already lies between the planes and inside the radius, so contact is
                        // at the segment start.
                        t = 0.0f;
                    }
                    return 1;
                }
            }

            double b = cylinderLengthSquared * bt - segmentDistSquared * cylinderDistSquared;

            // The line through the segment meets the infinite cylinder where denom·t² + 2·b·t + c
            // = 0; a negative discriminant means it never does.
            double discr = b * b - denom * c;
            if (discr < 0.0f) return 0;

            //↓求める解は2次方程式を解くと出てくるが、打ち切る方を選択。
            t = (-b - System.Math.Sqrt(discr)) / denom;
            // The smaller root is the entry point; a root outside [0,1] lies off the segment and
            // is reported as a miss.
            if (t < 0.0f || t > 1.0f) return 0;

            // The entry point on the infinite cylinder lies past p's end plane, so only the end
            // cap at p can be hit.
            if (cylinderDistSquared + t * segmentDistSquared < 0.0f)
            {
                // A segment not heading toward q along the axis cannot come back through the cap
                // at p.
                if (segmentDistSquared <= 0.0f) return 0;
                // t becomes the parameter where the segment crosses the plane through p.
                t = -cylinderDistSquared / segmentDistSquared;
                if (rsq + 2.0f * t * (bt + t * segmentLengthSquared) <= 0.0f) return 1;
                return 0;
            }
            else if (cylinderDistSquared + t * segmentDistSquared > cylinderLengthSquared)
            {
                // Mirror case for the cap at q: the segment must be heading back toward p.
                if (segmentDistSquared >= 0.0f) return 0;
                t = (cylinderLengthSquared - cylinderDistSquared) / segmentDistSquared;
                if (rsq + cylinderLengthSquared - 2.0f * cylinderDistSquared + t * (2.0f * (bt - segmentDistSquared) + t * segmentLengthSquared) <= 0.0f) return 1;
                return 0;
            }

            // The entry point lies between the two end planes, so the side wall is hit at the t
            // already found.
            return 1;
        }


        /// <summary>
        /// 線分と点の距離を求めます。
        /// </summary>
        /// <param name="a">線分の点1</param>
        /// <param name="b">線分の点2</param>
        /// <param name="c">判定をとる点。</param>
        /// <returns>線分と点の距離(2乗値)。</returns>
        public static double SqDistPointSegment(Vector3 a, Vector3 b, Vector3 c)
        {
            Vector3 ab = b - a;
            Vector3 ac = c - a;
            Vector3 bc = c - b;
            double e = Dot(ac, ab);

            // The projection of c falls before a, so a is the nearest point.
            if (e <= 0.0f) return Dot(ac, ac);
            double f = Dot(ab, ab);
            // The projection falls beyond b, so b is nearest.
            if (e >= f) return Dot(bc, bc);

            // Otherwise the squared projected length is subtracted: e.g. a=(0,0,0), b=(4,0,0),
            // c=(2,3,0) give e=8, f=16 and 13 − 64/16 = 9, a distance of 3.
            return Dot(ac, ac) - e * e / f;
        }

        /// <summary>
        /// 点と矩形の距離を求めます。
        /// </summary>
        /// <param name="p">点の位置。</param>
        /// <param name="b">矩形の位置。</param>
        /// <returns>点と矩形の距離。</returns>
        public static double SqDistPointAABB(Vector3 p, AABB b)
        {
            // Each axis adds the squared amount p lies outside [min, max], so a point inside the
            // box gives 0; e.g. p=(5,1,1) against min (0,0,0), max (2,2,2) gives 9.
            double sqDist = 0;
            double x;
            x = p.X;
            if (x < b.min.X) sqDist += (b.min.X - x) * (b.min.X - x);
            if (x > b.max.X) sqDist += (x - b.max.X) * (x - b.max.X);

            x = p.Y;
            if (x < b.min.Y) sqDist += (b.min.Y - x) * (b.min.Y - x);
            if (x > b.max.Y) sqDist += (x - b.max.Y) * (x - b.max.Y);

            x = p.Z;
            if (x < b.min.Z) sqDist += (b.min.Z - x) * (b.min.Z - x);
            if (x > b.max.Z) sqDist += (x - b.max.Z) * (x - b.max.Z);

            return sqDist;
        }

        /// <summary>
        /// 球体と矩形の接触判定を行います。
        /// </summary>
        /// <param name="sp">球体の位置。</param>
        /// <param name="sr">球体の半径。</param>
        /// <param name="b">矩形の位置。</param>
        /// <returns>接触している場合：true、それ以外はfalse</returns>
        public static bool SphereAABB(Vector3 sp, double sr, AABB b)
        {
            // Squared values are compared, so no square root is taken; a sphere exactly touching
            // the box counts as contact.
            return SqDistPointAABB(sp, b) <= sr * sr;
        }

        //== public 変数　==//
        [DataMember(Name = "x")]
        public double X;
        [DataMember(Name = "y")]
        public double Y;
        [DataMember(Name = "z")]
        public double Z;
        //== Constructor　==//
        public Vector3(double x = 0, double y = 0, double z = 0)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }

        /// <summary>
        /// A single argument such as new Vector3(2) resolves to this constructor and gives (2,2,2),
        /// because C# prefers the overload that leaves no optional parameters filled by default.
        /// </summary>
        public Vector3(double value = 0)
        {
            this.X = value;
            this.Y = value;
            this.Z = value;
        }

        /// <summary>
        /// 2次元ベクトルから3次元ベクトルを作成します。
        /// </summary>
        /// <param name="vec2">2次元ベクトル。</param>
        /// <param name="az">z軸の値。</param>
        public Vector3(Vector2 vec2, double az = 0)
        {
            X = vec2.X;
            Y = vec2.Y;
            Z = az;
        }

        public Vector3(Vector3 vec3)
        {
            X = vec3.X;
            Y = vec3.Y;
            Z = vec3.Z;
        }

        //== public メソッド　==//
        /// <summary>
        /// ベクトルの正規化
        /// </summary>
        /// <returns>正規化されたベクトル</returns>
        public Vector3 Normalize()
        {
            // A zero vector gives r = 0 and d = infinity, so every component becomes NaN.
            double r = System.Math.Sqrt(Dot(this, this));
            double d = 1f / r;
            return this * d;
        }

        /// <summary>
        /// 法線ベクトルに対する反射ベクトルを取得します。
        /// </summary>
        /// <param name="normal">法線ベクトル。</param>
        /// <returns>反射ベクトル。</returns>
        public Vector3 Reflect(Vector3 normal)
        {
            Vector3 result = new Vector3();

            // Computes v − 2(v·n)n, which mirrors v only when normal has unit length; e.g.
            // (1,−1,0) with normal (0,1,0) gives (1,1,0).
            double num = this.X * normal.X + this.Y * normal.Y + this.Z * normal.Z;

            result.X = this.X - 2f * normal.X * num;
            result.Y = this.Y - 2f * normal.Y * num;
            result.Z = this.Z - 2f * normal.Z * num;

            return result;
        }

        /// <summary>
        /// データのシリアライズを行う。
        /// </summary>
        /// <returns>　シリアライズしたデータ。</returns>
        public byte[] Serialize()
        {
            List<byte> serializeIdList = new List<byte>();
            // Each component is narrowed to a 4-byte float in BitConverter's machine byte order,
            // 12 bytes in all, so precision beyond float is lost.
            serializeIdList.AddRange(BitConverter.GetBytes((float)X));
            serializeIdList.AddRange(BitConverter.GetBytes((float)Y));
            serializeIdList.AddRange(BitConverter.GetBytes((float)Z));

            return serializeIdList.ToArray();
        }

        public int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
        {
            // This mutates the struct, so calling it on a copy, such as a property's result,
            // changes only that copy.
            successFlg = true;
            int readIndexNum = readStartIndexNum;
            try
            {
                // On a short buffer BitConverter throws, successFlg turns false and the returned
                // offset is where reading stopped, with earlier components already overwritten;
                // e.g. 8 bytes from offset 0 set X and Y and return 8.
                this.X = BitConverter.ToSingle(byteArray, readIndexNum);
                readIndexNum += 4;
                this.Y = BitConverter.ToSingle(byteArray, readIndexNum);
                readIndexNum += 4;
                this.Z = BitConverter.ToSingle(byteArray, readIndexNum);
                readIndexNum += 4;
            }
            catch (Exception)
            {
                successFlg = false;
            }
            return readIndexNum;
        }

        //== public static メソッド　==//
        public static Vector3 operator +(Vector3 v1, Vector3 v2)
        {
            v1.X += v2.X;
            v1.Y += v2.Y;
            v1.Z += v2.Z;
            return v1;
        }

        public static Vector3 operator +(Vector3 v1, double value)
        {
            v1.X += value;
            v1.Y += value;
            v1.Z += value;
            return v1;
        }

        public static Vector3 operator -(Vector3 v1, Vector3 v2)
        {
            v1.X -= v2.X;
            v1.Y -= v2.Y;
            v1.Z -= v2.Z;
            return v1;
        }

        public static Vector3 operator -(Vector3 v1, double value)
        {
            v1.X -= value;
            v1.Y -= value;
            v1.Z -= value;
            return v1;
        }

        public static Vector3 operator *(Vector3 v1, Vector3 v2)
        {
            v1.X *= v2.X;
            v1.Y *= v2.Y;
            v1.Z *= v2.Z;
            return v1;
        }

        public static Vector3 operator *(Vector3 v1, double value)
        {
            v1.X *= value;
            v1.Y *= value;
            v1.Z *= value;
            return v1;
        }

        /// <summary>
        /// Component-wise division; a zero component in v2 yields infinity or NaN rather than an
        /// exception, as double division does.
        /// </summary>
        public static Vector3 operator /(Vector3 v1, Vector3 v2)
        {
            v1.X /= v2.X;
            v1.Y /= v2.Y;
            v1.Z /= v2.Z;
            return v1;
        }

        public static Vector3 operator /(Vector3 v1, double value)
        {
            // Divides by multiplying with the reciprocal, so a value of 0 gives infinite or NaN
            // components.
            double d = (1 / value);
            v1.X *= d;
            v1.Y *= d;
            v1.Z *= d;
            return v1;
        }

        public static bool operator ==(Vector3 v1, Vector3 v2)
        {
            // Exact comparison with no EPSHILON tolerance, so values differing only by rounding
            // are unequal and a NaN component is never equal.
            if (v1.X == v2.X
                && v1.Y == v2.Y
                && v1.Z == v2.Z)
                return true;
            return false;
        }

        public static bool operator !=(Vector3 v1, Vector3 v2)
        {
            if (v1.X == v2.X
                && v1.Y == v2.Y
                && v1.Z == v2.Z)
                return false;
            return true;
        }

        public static bool operator <(Vector3 v1, double value)
        {
            // True only when every component is below value, so these comparisons are not
            // complements: (1,5,0) is neither < 3 nor >= 3.
            if (v1.X < value
                && v1.Y < value
                && v1.Z < value)
                return true;
            return false;
        }

        public static bool operator >(Vector3 v1, double value)
        {
            if (v1.X > value
                && v1.Y > value
                && v1.Z > value)
                return true;
            return false;
        }

        public static bool operator <=(Vector3 v1, double value)
        {
            if (v1.X <= value
                && v1.Y <= value
                && v1.Z <= value)
                return true;
            return false;
        }

        public static bool operator >=(Vector3 v1, double value)
        {
            if (v1.X >= value
                && v1.Y >= value
                && v1.Z >= value)
                return true;
            return false;
        }
    }

    /// <summary>
    /// Vector2情報を扱います。
    /// </summary>
    [DataContract]
    public struct Vector2
    {
        //== 静的変数　==//
        public static readonly Vector2 ZERO = new Vector2(0, 0);
        public static readonly double EPSHILON = 0.00000001;

        //== 静的メソッド　==//
        /// <summary>
        /// 内積を取得します。
        /// </summary>
        /// <param name="vec1">ベクトル1。</param>
        /// <param name="vec2">ベクトル2。</param>
        /// <returns>内積。</returns>
        public static double Dot(Vector2 vec1, Vector2 vec2)
        {
            return vec1.X * vec2.X + vec1.Y * vec2.Y;
        }

        /// <summary>
        /// 外積を取得します。
        /// </summary>
        /// <param name="vec1">ベクトル1</param>
        /// <param name="vec2">ベクトル2</param>
        /// <returns>外積</returns>
        public static double Cross(Vector2 vec1, Vector2 vec2)
        {
            // The z component of the 3D cross product; it is positive when vec2 turns
            // counterclockwise from vec1, e.g. (1,0) and (0,1) give 1.
            return vec1.X * vec2.Y - vec1.Y * vec2.X;
        }


        /// <summary>
        /// 2つの線分が触れているかどうかを判定します。
        /// </summary>
        /// <param name="a">線分ABの端点1</param>
        /// <param name="b">線分ABの端点2</param>
        /// <param name="c">線分CDの端点1</param>
        /// <param name="d">線分CDの端点2</param>
        /// <param name="t">交点が線分ABのどこに位置するかをaからbを0～1で表した座標(参照して扱う)</param>
        /// <param name="p">交点(参照して扱う)。</param>
        /// <returns>触れている場合:true、触れていない場合:false</returns>
        public static bool CrossSegmentSegment(Vector2 a, Vector2 b, Vector2 c, Vector2 d, out double t, out Vector2 p)
        {
            t = -1;
            p = Vector2.ZERO;
            // The signs of s1 and s2 tell which side of line AB the points d and c lie on.
            double s1 = Signed2DTriArea(a, b, d);
            double s2 = Signed2DTriArea(a, b, c);
            // Both zero means c and d are on line AB, or AB has no length; such overlaps are
            // reported as no crossing.
            if (s1 == 0 && s2 == 0)
            {
                return false;
            }
            // Opposite signs, or a zero, put c and d on different sides of AB or one of them on
            // it.
            if (s1 * s2 <= 0) // 交差しているかチェック
            {
                double s3 = Signed2DTriArea(c, d, a);
                // s4 is the signed area of (c, d, b), obtained from the identity s3 + s2 − s1
                // instead of a fourth area call; tiny values are snapped to 0 next.
                double s4 = s3 + s2 - s1;
                if (s4 <= 0.000000000000001 && s4 >= -0.000000000000001) s4 = 0;
                if (s3 * s4 <= 0)
                {
                    // Example: a=(0,0), b=(2,0), c=(1,−1), d=(1,1) give s1=2, s2=−2, s3=2, s4=−2,
                    // so t = 2/4 = 0.5 and p = (1,0).
                    t = s3 / (s3 - s4);
                    p = a + (b - a) * t;
                    return true;
                } 
            }
            return false;
        }

        /// <summary>
        /// 3点から成る三角形の符号付き面積(2倍値)を求めます。
        /// </summary>
        /// <param name="a">頂点1</param>
        /// <param name="b">頂点2</param>
        /// <param name="c">頂点3</param>
        /// <returns>符号付き面積の2倍値。</returns>
        public static double Signed2DTriArea(Vector2 a, Vector2 b, Vector2 c)
        {
            // Positive when a, b, c run counterclockwise, negative when clockwise, zero when
            // collinear; e.g. (0,0), (1,0), (0,1) give 1.
            return (a.X - c.X) * (b.Y - c.Y) - (a.Y - c.Y) * (b.X - c.X);
        }


        //== public 変数　==//
        [DataMember(Name = "x")]
        public double X;
        [DataMember(Name = "y")]
        public double Y;

        //== Constructor　==//
        public Vector2(double x = 0, double y = 0)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// As with Vector3, new Vector2(2) picks this constructor and gives (2,2).
        /// </summary>
        public Vector2(double value = 0)
        {
            X = value;
            Y = value;
        }

        /// <summary>
        /// 3次元ベクトルから2次元ベクトルを作成します。
        /// </summary>
        /// <param name="vec3">3次元ベクトル。</param>
        public Vector2(Vector3 vec3)
        {
            // Keeps X and Y and drops Z.
            X = vec3.X;
            Y = vec3.Y;
        }

        public Vector2(Vector2 vec2)
        {
            X = vec2.X;
            Y = vec2.Y;
        }

        //== public メソッド　==//
        /// <summary>
        /// ベクトルの正規化
        /// </summary>
        /// <returns>正規化されたベクトル</returns>
        public Vector2 Normalize()
        {
            Vector2 result = new Vector2();
            double r = System.Math.Sqrt(Dot(this, this));
            // A zero vector yields NaN components, as in Vector3.Normalize.
            double d = 1f / r;
            result.X = X * d;
            result.Y = Y * d;
            return result;
        }

        /// <summary>
        /// データのシリアライズを行う。
        /// </summary>
        /// <returns>　シリアライズしたデータ。</returns>
        public byte[] Serialize()
        {
            List<byte> serializeIdList = new List<byte>();
            // Writes X then Y as 4-byte floats, 8 bytes in all, matching what Deserialize reads.
            serializeIdList.AddRange(BitConverter.GetBytes((float)X));
            serializeIdList.AddRange(BitConverter.GetBytes((float)Y));

            return serializeIdList.ToArray();
        }

        public int Deserialize(byte[] byteArray, int readStartIndexNum, out bool successFlg)
        {
            successFlg = true;
            int readIndexNum = readStartIndexNum;
            try
            {
                // Same contract as Vector3.Deserialize over 8 bytes: a short buffer leaves
                // successFlg false and returns the offset reached.
                this.X = BitConverter.ToSingle(byteArray, readIndexNum);
                readIndexNum += 4;
                this.Y = BitConverter.ToSingle(byteArray, readIndexNum);
                readIndexNum += 4;
            }
            catch (Exception)
            {
                successFlg = false;
            }
            return readIndexNum;
        }

        //== public static メソッド　==//
        public static Vector2 operator +(Vector2 v1, Vector2 v2)
        {
            v1.X += v2.X;
            v1.Y += v2.Y;
            return v1;
        }

        public static Vector2 operator +(Vector2 v1, double value)
        {
            v1.X += value;
            v1.Y += value;
            return v1;
        }

        public static Vector2 operator -(Vector2 v1, Vector2 v2)
        {
            v1.X -= v2.X;
            v1.Y -= v2.Y;
            return v1;
        }

        public static Vector2 operator -(Vector2 v1, double value)
        {
            v1.X -= value;
            v1.Y -= value;
            return v1;
        }

        public static Vector2 operator *(Vector2 v1, Vector2 v2)
        {
            v1.X *= v2.X;
            v1.Y *= v2.Y;
            return v1;
        }

        public static Vector2 operator *(Vector2 v1, double value)
        {
            v1.X *= value;
            v1.Y *= value;
            return v1;
        }

        public static Vector2 operator /(Vector2 v1, Vector2 v2)
        {
            v1.X /= v2.X;
            v1.Y /= v2.Y;
            return v1;
        }

        public static Vector2 operator /(Vector2 v1, double value)
        {
            // Uses a reciprocal multiply as in Vector3, so a value of 0 gives infinite or NaN
            // components.
            double d = (1.0 / (double)value);
            v1.X *= d;
            v1.Y *= d;
            return v1;
        }

        public static bool operator ==(Vector2 v1, Vector2 v2)
        {
            // Both components are compared exactly, with no tolerance.
            if (v1.X == v2.X
                && v1.Y == v2.Y)
                return true;
            return false;
        }

        public static bool operator !=(Vector2 v1, Vector2 v2)
        {
            if (v1.X == v2.X
                && v1.Y == v2.Y)
                return false;
            return true;
        }

        public static bool operator <(Vector2 v1, double value)
        {
            // As with Vector3, the result is true only when both components pass, so < and >= can
            // both be false.
            if (v1.X < value
                && v1.Y < value)
                return true;
            return false;
        }

        public static bool operator >(Vector2 v1, double value)
        {
            if (v1.X > value
                && v1.Y > value)
                return true;
            return false;
        }

        public static bool operator <=(Vector2 v1, double value)
        {
            if (v1.X <= value
                && v1.Y <= value)
                return true;
            return false;
        }

        public static bool operator >=(Vector2 v1, double value)
        {
            if (v1.X >= value
                && v1.Y >= value)
                return true;
            return false;
        }
    }
}
