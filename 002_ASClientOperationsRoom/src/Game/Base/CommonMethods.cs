/*
 * Shared static helpers for the room's battle logic: JSON conversion through
 * DataContractJsonSerializer, tuning constants for terrain, damage, shields, healing and
 * attributes, level-scaled stat lookups, and terrain polyline validation. Both stat methods pick a
 * level-10 base value from the constants and scale it by the same rounded-up level formula.
 * CheckTerrainVector walks each polyline, hands every consecutive point pair to
 * CheckTerrainRotate, and requires the left list's last point to equal the right list's first
 * point. None of the members hold state, so they can be called in any order.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;

namespace ASClientOperations.Room.Game.Base
{
    //
    //共通処理
    //
    public class CommonMethods
    {
        //
        //Jsonをdllでデシリアライズ可能なオブジェクトに変換する
        //
        public static object getObjectFromJson(string jsonString, System.Type type, out string debugString)
        {
            // debugString stays empty unless reading throws; in that case it carries the exception
            // text and the method returns null.
            debugString = string.Empty;
            object retObject = null;
            // The serializer is built from type before the try, so the try covers only decoding
            // and reading; type decides the shape the JSON must have.
            DataContractJsonSerializer dcJson = new DataContractJsonSerializer(type);
            try
            {
                // The string is turned into UTF-8 bytes for the serializer; a null jsonString
                // makes GetBytes throw, and the catch below turns that into a null result.
                MemoryStream reStream = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
                retObject = dcJson.ReadObject(reStream);
            }
            catch (System.Exception ex)
            {
                // The full exception text is handed back instead of rethrowing, so callers must
                // test the result for null and can read debugString for the cause.
                debugString = ex.ToString();
                return null;
            }
            return retObject;
        }

        //
        //オブジェクトをJsonに変換する
        //
        public static string getJsonFromObject(object data, System.Type type)
        {
            object retObject = null;
            DataContractJsonSerializer dcJson = new DataContractJsonSerializer(type);
            // Output is written to an in-memory stream and then decoded as UTF-8 back into a
            // string.
            MemoryStream reStream = new MemoryStream();
            try
            {
                dcJson.WriteObject(reStream, data);
                retObject = Encoding.UTF8.GetString(reStream.ToArray());
            }
            catch
            {
                // Any serialization failure yields null with no detail, unlike getObjectFromJson,
                // which reports the exception text.
                return null;
            }
            return (string)retObject;
        }

        // 地形チェック用の定数
        // 重要視したい地形を定義(ダンジョンの地形と固有イベントシーンの床を重要地形とする)    
        public static readonly Vector3 TOROKKO_SIZE = new Vector3(2.8, 2.5, 2.5);       // トロッコサイズ
        public static readonly Vector3 ATTACK_RANGE = new Vector3(4.1, 2.5, 6);         // 攻撃の威力がのる最大範囲
        public static readonly double DIST_ATTACK_TOROKKO = 1.3;                        // トロッコが吹っ飛ぶ場合のベクトルに加算する値

        // 地形の過去値保存時に使用するダンジョン内で使用している道幅
        public static readonly double ROAD_WIDTH = 11.0;                                // 道幅

        #region "攻撃チームが受けるダメージ計算用の分類"

        // 攻撃カット係数
        public static readonly float DAMAGE_FACTOR_MAX_RATE = 1.0f;                         // 被威力係数
        public static readonly float DAMAGE_FACTOR_LARGE = 1.0f;                            // 被攻撃　係数  大
        public static readonly float DAMAGE_FACTOR_MEDIUM = 0.5f;                           // 被攻撃　係数  中
        public static readonly float DAMAGE_FACTOR_SMALL = 0.25f;                           // 被攻撃　係数  小

        public static readonly Vector3 DAMAGE_VECTOR_LARGE = new Vector3(0.065, 0, 0);      // 被攻撃ベクトル　解釈  大
        /// <summary>
        /// Only the large tier defines a nonzero stop time; the medium and small tiers both use 0.
        /// </summary>
        public static readonly ushort DAMAGE_STOP_LARGE = 660;                              // 被攻撃静止時間        大

        /// <summary>
        /// The back and front impact vectors are exact X mirrors of each other, so swapping them
        /// reverses the push without changing its size.
        /// </summary>
        public static readonly Vector3 DAMAGE_VECTOR_IMPACT_BACK = new Vector3(0.125, 0, 0);// 被攻撃ベクトル　貫通：後ろ加算ベクトル
        public static readonly Vector3 DAMAGE_VECTOR_IMPACT_FRONT = new Vector3(-0.125, 0, 0);// 被攻撃ベクトル　貫通：前加算ベクトル

        public static readonly Vector3 DAMAGE_VECTOR_MEDIUM = new Vector3(0.08, 0, 0);    // 被攻撃ベクトル　解釈  中
        public static readonly ushort DAMAGE_STOP_MEDIUM = 0;                               // 被攻撃静止時間        中

        public static readonly Vector3 DAMAGE_VECTOR_SMALL = new Vector3(0.04, 0, 0);     // 被攻撃ベクトル　解釈  小
        public static readonly ushort DAMAGE_STOP_SMALL = 0;                                // 被攻撃静止時間        小

#endregion
        
        #region "ダメージベクトル方向"
        /// <summary>
        /// Mirror of DAMAGE_VECTOR_MEDIUM with X negated, for a push in the opposite direction at
        /// the same strength.
        /// </summary>
        public static readonly Vector3 DAMAGE_VECTOR_MEDIUM_FRONT = new Vector3(-0.08, 0, 0);         // 被攻撃ベクトル方向逆 解釈 中    
        #endregion
        #region "シールドが受けるダメージ計算用の分類"

        // シールド計算
        public static readonly float SHIELD_DAMAGE_CUT_RATE_BASE = 0.8f;                               // 被シールドダメージ　倍率基本値
        public static readonly float SHIELD_DAMAGE_VECTOR_CUT_RATE_BASE = 0.8f;                        // 被シールドダメージベクトル　倍率
        #endregion

        #region "回復が回復する割合計算用の分類"
        // 回復量計算用の定数
        public static readonly float HEAL_FACTOR = 1.0f / 6f;                                  // 最大体力に対する回復係数             1/6
        /// <summary>
        /// Derived from HEAL_FACTOR, so it equals 1/12 of maximum HP and follows any change made to
        /// HEAL_FACTOR.
        /// </summary>
        public static readonly float REGENE_FACTOR = HEAL_FACTOR / 2;                           // 最大体力に対する持続回復係数
        #endregion

        #region "属性有利不利計算用の分類"
        public static readonly float UNIT_ATTRIBUTE_ADVANTAGE = 0.2f;                        // 属性有利不利　倍率
        #endregion

        #region "レベルによるパラメータ増加計算用定数"
        // 各値の基本値を設定（これを元に計算する）
        public static readonly float BASIC_HP_PARAM_10LEVEL = 750;         // 素体特徴 : 特殊　基本値
        public static readonly float BASIC_ATK_PARAM_10LEVEL = 550;        // 素体特徴 : 特殊　基本値
        public static readonly float BASIC_DEF_PARAM_10LEVEL = 385;        // 素体特徴 : 特殊　基本値
        public static readonly float ATTACK_TYPE_HP_PARAM_10LEVEL = 400;   // 素体特徴 : 攻撃　基本値
        public static readonly float ATTACK_TYPE_ATK_PARAM_10LEVEL = 650;  // 素体特徴 : 攻撃　基本値
        public static readonly float ATTACK_TYPE_DEF_PARAM_10LEVEL = 330;  // 素体特徴 : 攻撃　基本値
        public static readonly float SUPPORT_TYPE_HP_PARAM_10LEVEL = 900;  // 素体特徴 : 支援　基本値
        public static readonly float SUPPORT_TYPE_ATK_PARAM_10LEVEL = 400; // 素体特徴 : 支援　基本値
        public static readonly float SUPPORT_TYPE_DEF_PARAM_10LEVEL = 425; // 素体特徴 : 支援　基本値
        public static readonly float DEFENSE_TYPE_HP_PARAM_10LEVEL = 1000; // 素体特徴 : 防御　基本値
        public static readonly float DEFENSE_TYPE_ATK_PARAM_10LEVEL = 350; // 素体特徴 : 防御　基本値
        public static readonly float DEFENSE_TYPE_DEF_PARAM_10LEVEL = 465; // 素体特徴 : 防御　基本値

        //ステータスの計算式(少数点以下切り上げ)
        //(10レベル時の基本値×(レベルの0.05倍+0.5))

        /// <summary>
        /// userunitのパラメータを取得する
        /// </summary>
        /// <param name="kind">パラメータの種類HP,ATK,DEF</param>
        /// <param name="level">ユニットのレベル</param>
        /// <returns></returns>
        public static float GetBasicParam(ParamKind kind, byte level)
        {
            // Any kind other than HP, ATTACK and DEFENCE leaves param at 0, so the result is 0 at
            // every level.
            float param = 0;
            switch (kind)
            {
                case ParamKind.HP:
                    param = BASIC_HP_PARAM_10LEVEL;
                    break;
                case ParamKind.ATTACK:
                    param = BASIC_ATK_PARAM_10LEVEL;
                    break;
                case ParamKind.DEFENCE:
                    param = BASIC_DEF_PARAM_10LEVEL;
                    break;
            }
            // Result is base × (level × 0.05 + 0.5), rounded up: level 10 returns the base
            // unchanged (750 HP), level 20 gives 750 × 1.5 = 1125, level 1 gives 750 × 0.55 =
            // 412.5 → 413, and level 0 gives half the base.
            return (float)(Math.Ceiling((param * ((level * 0.05f) + 0.5f))));
        }


        /// <summary>
        /// ステータス返還後数値を返す。小数点以下切り上げ
        /// </summary>
        /// <param name="type">ParameterType</param>
        /// <param name="kind">ParamKind</param>
        /// <param name="level">ユニットのレベル</param>
        /// <returns></returns>
        public static float GetReverseParam(ParameterType type, ParamKind kind, byte level)
        {
            float param = 0;
            // The mapping is fixed as follows: ATTACK takes the DEFENSE_TYPE constants, BASIC the
            // SUPPORT_TYPE constants, SUPPORT the ATTACK_TYPE constants and DEFENSE the BASIC
            // constants.
            switch (type)
            {
                case ParameterType.ATTACK:
                    switch (kind)
                    {
                        case ParamKind.HP:
                            param = DEFENSE_TYPE_HP_PARAM_10LEVEL;
                            break;
                        case ParamKind.ATTACK:
                            param = DEFENSE_TYPE_ATK_PARAM_10LEVEL;
                            break;
                        case ParamKind.DEFENCE:
                            param = DEFENSE_TYPE_DEF_PARAM_10LEVEL;
                            break;
                    }
                    break;
                case ParameterType.BASIC:
                    switch (kind)
                    {
                        case ParamKind.HP:
                            param = SUPPORT_TYPE_HP_PARAM_10LEVEL;
                            break;
                        case ParamKind.ATTACK:
                            param = SUPPORT_TYPE_ATK_PARAM_10LEVEL;
                            break;
                        case ParamKind.DEFENCE:
                            param = SUPPORT_TYPE_DEF_PARAM_10LEVEL;
                            break;
                    }
                    break;
                case ParameterType.SUPPORT:
                    switch (kind)
                    {
                        case ParamKind.HP:
                            param = ATTACK_TYPE_HP_PARAM_10LEVEL;
                            break;
                        case ParamKind.ATTACK:
                            param = ATTACK_TYPE_ATK_PARAM_10LEVEL;
                            break;
                        case ParamKind.DEFENCE:
                            param = ATTACK_TYPE_DEF_PARAM_10LEVEL;
                            break;
                    }
                    break;
                case ParameterType.DEFENSE:
                    switch (kind)
                    {
                        case ParamKind.HP:
                            param = BASIC_HP_PARAM_10LEVEL;
                            break;
                        case ParamKind.ATTACK:
                            param = BASIC_ATK_PARAM_10LEVEL;
                            break;
                        case ParamKind.DEFENCE:
                            param = BASIC_DEF_PARAM_10LEVEL;
                            break;
                    }
                    break;
            }
            // Same rounded-up scaling as GetBasicParam; for example ParameterType.ATTACK with HP
            // gives 1000 at level 10 and 1500 at level 20. An unmatched type or kind leaves param
            // at 0 and returns 0.
            return (float)(Math.Ceiling((param * ((level * 0.05f) + 0.5f))));
        }
        #endregion

        //地形の種類をチェックする
        //引数:eTerrainCheckType type, : 取得したいタイプ
        //引数:Vector2[] v1List,       : 進行方向左向きに見た形状
        //引数:Vector2[] v2List,       : 進行方向右向きに見た形状
        //引数:out string errorString  : 形状に誤りがあった場合、エラーを調べられるように、具体的に数値などで表記しておく
        //返り  : true データOK　|　false 地形データが誤っている

        //v1List の list の中の座標は結線されており誤った配置をしていない
        //v2List の list の中の座標は結線されており誤った配置をしていない
        //v1List の 一番後ろと、v2List の一番前が接続している
        //v1List の list それぞれの座標で、次の座標までの角度が規定範囲を超えていない



        #region "地形情報をproperty等で渡す前にアサートチェック"
        /// <summary>
        /// 地形データ整合性チェック
        /// </summary>
        /// <param name="type"></param>
        /// <param name="v1List"></param>
        /// <param name="v2List"></param>
        /// <param name="errorString"></param>
        /// <returns></returns>
        public static bool CheckTerrainVector(eTerrainCheckType type, Vector2[] v1List, Vector2[] v2List, out string errorString)
        {
            // errorString stays empty when the data passes; each failure sets a tagged message
            // naming the check and, for slope errors, the failing index pair.
            errorString = string.Empty;

            //地形データにnullが含まれてないかチェック
            if (v1List == null || v2List == null)
            {
                errorString = "[IllegalData]v1List or v2List is null.";
                return false;
            }
            
            int v1MaxNum = v1List.Length;
            int v2MaxNum = v2List.Length;
            // Each list needs at least two points to form a segment and to supply the joint point
            // compared below.
            if (v1List.Length < 2 || v2List.Length < 2)
            {
                errorString = "[IllegalData]v1List or v2List is insufficient array.";
                return false;
            }

            //v1:Leftside ベクトルデータをチェック
            if (type == eTerrainCheckType.CHECK_ALL || type == eTerrainCheckType.CHECK_V1LIST)
            {
                // Checks each consecutive pair (i, i+1); the break at the last index keeps i+1 in
                // range, so a list of n points gets n−1 slope checks.
                for (int i = 0; i < v1MaxNum; i++)
                {
                    //最後の要素を参照しようとしたらループを抜ける
                    if (i + 1 >= v1MaxNum)
                    {
                        break;
                    }

                    if (CheckTerrainRotate(v1List[i], v1List[i + 1]) == false)
                    {
                        errorString = "[RotateError]v1List[" + i + "]-[" + (i + 1) + "] Data. Incorrect gradient.";
                        return false;
                    }
                }
            }

            //座標チェック
            if (v1List[v1MaxNum - 1] != v2List[0])
            {
                // The joint check runs for every type, so even a check of only v1 or only v2 fails
                // when the left list's last point differs from the right list's first point.
                errorString = "[PosError]Position does not match.";
                return false;
            }

            //v2:Rightside ベクトルデータをチェック
            if (type == eTerrainCheckType.CHECK_ALL || type == eTerrainCheckType.CHECK_V2LIST)
            {
                // Same pairwise slope walk as for v1List; it is reached only after the joint check
                // has passed.
                for (int i = 0; i < v2MaxNum; i++)
                {
                    //最後の要素を参照しようとしたらループを抜ける
                    if (i + 1 >= v2MaxNum)
                    {
                        break;
                    }

                    if (CheckTerrainRotate(v2List[i], v2List[i + 1]) == false)
                    {
                        errorString = "[RotateError]v2List[" + i + "]-[" + (i + 1) + "] Data. Incorrect gradient.";
                        return false;
                    }
                }
            }

            // Reached only when both lists are non-null, have two or more points, meet at the
            // joint, and every requested segment passed CheckTerrainRotate.
            return true;
        }
        #endregion

        #region "地形ベクトルデータの誤まりを検出"
        /// <summary>
        /// 地形の角度チェック
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        public static bool CheckTerrainRotate(Vector2 v1, Vector2 v2)
        {
            // A zero-length segment (two equal points) has no direction and is rejected before the
            // division by its length below.
            Vector2 segment = v2 - v1;
            if (segment == Vector2.ZERO)
            {
                return false;
            }

            // acos of X over the segment length gives the unsigned angle from +X in radians, 0 to
            // π, which is then converted to degrees.
            double angle = Math.Acos(segment.X / (Math.Sqrt(segment.X * segment.X + segment.Y * segment.Y)));
            angle = angle * 180.0f / System.Math.PI;

            //アークコサインは常に0～180を返却してくるので回転方向を加味して数値を変更する
            if (segment.Y < 0)
            {
                // Negating when Y < 0 makes the angle signed: (1, 1) gives 45, (1, −1) gives −45,
                // and (−1, 0) gives 180.
                angle = -angle;
            }

            //規定角度内かどうか(上り30度、下り135度まで)
            if (angle <= 30.0 && angle >= -135.0)
            {
                // The accepted range is −135 to 30 degrees inclusive: (1, −1) at −45 passes, (1,
                // 1) at 45 fails, and straight back (−1, 0) at 180 fails.
                return true;
            }
            return false;
        }
        #endregion
    }
}
