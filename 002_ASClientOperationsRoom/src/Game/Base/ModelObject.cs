/*
 * Pooled model record for a map object. It stores position, scale and rotation, plus a collision
 * shape given as an offset, size, rotation and type. From these it derives a combined hit size
 * and, for capsules and cylinders, world-space front and rear points. Callers fill the public
 * fields and then call Set, which computes mHitScale and mModelCollisionData before the
 * ReuseObject base marks the object IDLE. Init clears everything back to zero unless the object is
 * already in the INIT state, and MoveCollisionData later shifts the derived points by an offset.
 */
using System;

using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;

namespace ASClientOperations.Room.Game.Base
{
    //
    //マップモデルデータ格納情報 (敵)
    //
    public class ModelObject : ReuseObject
    {
        //
        //モデル情報
        //
        public Vector3 mPosition;          // 座標
        public Vector3 mScale;             // サイズ
        public Vector3 mRotate;            // 回転
        
        //
        //コリジョン情報
        //
        public Vector3 mCollisionPosition; // 座標
        public Vector3 mCollisionScale;    // サイズ
        public Vector3 mCollisionRotate;   // 回転     ※とりあえずZ固定だが長方形などでとることを想定して3つ
        public CollisionType mCollisionType;// 種別（方形、三角、球など）
        
        // 大振り攻撃の当たり判定（移動量を加味してとるため独自に定義）
        public Vector3 mHitScale;          // 総合判定のシェイプ

        // NPCに対する重なり判定時の比率値。１未満は重くなり１より大きいと軽くなる。
        public float mMassRate;

        // 移動に関わる衝突判定用データ
        public CollisionModelBaseData mModelCollisionData;

        // 地面にたたきつけたらtrueになり、一度ジャンプしたらfalseになる
        public bool mGroundHitFlg = false;

        //座標情報はプロパティ化
        public Vector3 Position
        {
            get
            {
                return mPosition;
            }
        }

        //サイズはプロパティ化
        public Vector3 Scale
        {
            get
            {
                return mScale;
            }
        }

        //回転はプロパティ化
        public Vector3 Rotate
        {
            get
            {
                return mRotate;
            }
        }

        //当たり判定の位置（この場合、自分相対）
        public Vector3 CollisionPosition
        {
            get
            {
                return mCollisionPosition;
            }
        }

        //当たり判定のサイズ
        public Vector3 CollisionScale
        {
            get
            {
                return mCollisionScale;
            }
        }

        //当たり判定の回転
        public Vector3 CollisionRotate
        {
            get
            {
                return mCollisionRotate;
            }
        }

        //当たり判定のタイプ
        public CollisionType CollisionType
        {
            get
            {
                return mCollisionType;
            }
        }
        
        //コンストラクタ
        public ModelObject()
        {}

        // 初期化
        public override void Init()
        {
            // Returning early when the state is already INIT avoids clearing an object that is
            // still freshly reset; the base Init at the end is what moves the state to INIT.
            if (ReuseState == ReuseState.INIT)
            {
                return; // すでにリセットされているなら何もしない
            }

            mPosition = Vector3.ZERO;
            mScale = Vector3.ZERO;
            mRotate = Vector3.ZERO;
            mCollisionPosition = Vector3.ZERO;
            mCollisionScale = Vector3.ZERO;
            mCollisionRotate = Vector3.ZERO;
            mHitScale = Vector3.ZERO;
            // Mass rate resets to 1, the neutral value, rather than to 0 like the vectors.
            mMassRate = 1.0f;
            mModelCollisionData = null;

            // With type NONE, SetHitScale and SetCollisionData leave their outputs at these
            // cleared values.
            mCollisionType = CollisionType.NONE;

            base.Init();
        }

        // セット
        public override bool Set(object value = null)
        {
            // Both helpers read the collision fields, mRotate and mPosition, so those must be
            // filled before Set is called; the value argument itself is only passed on to the
            // base.
            SetHitScale();
            SetCollisionData();
            return base.Set(value);
        }

        // 解放
        public override void Release()
        {
            base.Release();
        }

        //
        //当たり判定のサイズから、もろもろの処理の総合当たり判定に必要なデータを細工
        //
        public void SetHitScale()
        {
            // Types not listed here leave mHitScale as it was, which is zero after Init.
            switch (CollisionType)
            {
                //カプセルは特殊な計算結果が必要なので、個別に計算
                case CollisionType.CAPSULE:
                    // For a capsule the hit width is X plus Y; for example, collision scale (4, 1,
                    // 2) gives hit scale (5, 1, 2).
                    mHitScale.X = mCollisionScale.X + mCollisionScale.Y;
                    mHitScale.Y = mCollisionScale.Y;
                    mHitScale.Z = mCollisionScale.Z;
                    break;

                //基本的に矩形は渡されたスケール情報を参照
                case CollisionType.RECTANGLE:
                    mHitScale = mCollisionScale;
                    break;

                //球体は渡されたスケール情報を参照
                case CollisionType.SPHERE:
                    mHitScale = mCollisionScale;
                    break;
            }
        }

        public void SetCollisionData()
        {
            // Only capsule and cylinder types get collision data; every other type leaves
            // mModelCollisionData unchanged, which is null after Init.
            switch (CollisionType)
            {
                case CollisionType.CAPSULE:
                    mModelCollisionData = CalCapsuleCollisionData();
                    break;
                case CollisionType.CYLINDER:
                    mModelCollisionData = CalCylinderCollisionData();
                    break;
            }
        }

        //当たり判定の座標は正位置に修正を入れなければならない。
        //修正(相対)→回転(相対)→保存(絶対)
        private CollisionCapsuleModelData CalCapsuleCollisionData()
        {
            //保存データ
            Vector3 RearPoint = Vector3.ZERO;   //修正(相対)
            Vector3 FrontPoint = Vector3.ZERO;  //修正(相対)

            //回転前に一時的に当たり判定保持データ出す
            RearPoint.X = -(mCollisionScale.X / 2);
            // The end points sit half the collision width on either side of the centre. They are
            // shifted by the collision offset before rotating, so the offset turns with the model.
            FrontPoint.X = +(mCollisionScale.X / 2);
            RearPoint += mCollisionPosition;
            FrontPoint += mCollisionPosition;

            //自分の回転と、当たり判定の回転を合わせた回転角算出(絶対)
            double rotateValue = (mRotate.Z + mCollisionRotate.Z);

            //回転(絶対)
            double rearX = RearPoint.X;
            double frontX = FrontPoint.X;
            // Standard 2D rotation about Z by the summed angle in radians; rearX and frontX keep
            // the pre-rotation X, because X is overwritten before Y is computed.
            RearPoint.X = (Math.Cos(rotateValue)) * rearX - (Math.Sin(rotateValue)) * RearPoint.Y;
            RearPoint.Y = (Math.Sin(rotateValue)) * rearX + (Math.Cos(rotateValue)) * RearPoint.Y;
            FrontPoint.X = (Math.Cos(rotateValue)) * frontX - (Math.Sin(rotateValue)) * FrontPoint.Y;
            FrontPoint.Y = (Math.Sin(rotateValue)) * frontX + (Math.Cos(rotateValue)) * FrontPoint.Y;

            //保存(相対→絶対)
            RearPoint += mPosition;
            // Example: width 4, offset (1, 0, 0), position (10, 0, 0) and angle π/2. The rear
            // point (−1, 0) rotates to (0, −1) and lands at (10, −1); the front point (3, 0) lands
            // at (10, 3).
            FrontPoint += mPosition;
            return new CollisionCapsuleModelData { mFrontPoint = FrontPoint, mRearPoint = RearPoint };
        }

        //当たり判定の座標は正位置に修正を入れなければならない。
        //修正(相対)→回転(相対)→保存(絶対)
        private CylinderModelData CalCylinderCollisionData()
        {
            //保存データ
            Vector3 RearPoint = Vector3.ZERO;   //修正(絶対)
            Vector3 FrontPoint = Vector3.ZERO;  //修正(絶対)

            //回転前に一時的に当たり判定保持データ出す
            RearPoint.X = -(mCollisionScale.X / 2);
            // Unlike the capsule, the cylinder's end points are rotated about the collision centre
            // with Y at 0, and the collision offset is added afterwards without rotation.
            FrontPoint.X = +(mCollisionScale.X / 2);

            //自分の回転と、当たり判定の回転を合わせた回転角算出(絶対)
            double rotateValue = (mRotate.Z + mCollisionRotate.Z);
            //回転(絶対)
            double rearX = RearPoint.X;
            double frontX = FrontPoint.X;
            RearPoint.X = (Math.Cos(rotateValue)) * rearX - (Math.Sin(rotateValue)) * RearPoint.Y;
            RearPoint.Y = (Math.Sin(rotateValue)) * rearX + (Math.Cos(rotateValue)) * RearPoint.Y;
            FrontPoint.X = (Math.Cos(rotateValue)) * frontX - (Math.Sin(rotateValue)) * FrontPoint.Y;
            FrontPoint.Y = (Math.Sin(rotateValue)) * frontX + (Math.Cos(rotateValue)) * FrontPoint.Y;

            //保存(相対→絶対)
            RearPoint += mCollisionPosition;
            FrontPoint += mCollisionPosition;
            // With the same inputs as the capsule example, the rear point becomes (0, −2) + (1, 0)
            // + (10, 0) = (11, −2) and the front point becomes (11, 2).
            RearPoint += mPosition;
            FrontPoint += mPosition;
            return new CylinderModelData { mFrontPoint = FrontPoint, mRearPoint = RearPoint };
        }

        //当たり判定データを取得
        public Vector3 GetCollisionScale()
        {
            //スケール情報を一時的に格納
            Vector3 scale = Vector3.ZERO;

            // Only sphere and capsule types are filled; every other type returns a zero vector.
            // The capsule case uses the same X-plus-Y width as SetHitScale.
            switch (CollisionType)
            {
                //球体格納
                case CollisionType.SPHERE:
                    scale.X = CollisionScale.X;
                    scale.Y = CollisionScale.Y;
                    scale.Z = CollisionScale.Z;
                    break;

                //カプセルはXを全体の当たり判定に台頭させる(適当)
                case CollisionType.CAPSULE:
                    scale.X = CollisionScale.X + CollisionScale.Y;
                    scale.Y = CollisionScale.Y;
                    scale.Z = CollisionScale.Z;
                    break;
            }

            return scale;
        }

        //当たり判定データを移動
        public void MoveCollisionData(Vector3 offset)
        {
            switch (CollisionType)
            {
                // The capsule branch shifts the points already stored, so repeated calls add up;
                // it needs mModelCollisionData to hold the capsule data built by Set.
                case CollisionType.CAPSULE:
                    ((CollisionCapsuleModelData)mModelCollisionData).MovePosition(offset);
                    break;

                case CollisionType.CYLINDER:
                    // The cylinder branch first rebuilds its points from the current fields, so
                    // each offset is applied once on top of the present position rather than added
                    // to earlier moves.
                    mModelCollisionData = CalCylinderCollisionData();
                    ((CylinderModelData)mModelCollisionData).MovePosition(offset);
                    break;
            }
        }
    }
    /// <summary>
    /// Common base for the derived collision data; the protected constructor means only subclasses
    /// can be created.
    /// </summary>
    public abstract class CollisionModelBaseData
    {
        //継承以外や初期化させないためにprotectedで記載
        protected CollisionModelBaseData()
        {
        }
    }

    public class CollisionCapsuleModelData : CollisionModelBaseData
    {
        //後ろ
        public Vector3 mRearPoint;

        //カプセルの当たり判定の前の部分
        public Vector3 mFrontPoint;

        /// <summary>
        /// Shifts both end points by the same offset, keeping the shape's length and direction.
        /// </summary>
        public void MovePosition(Vector3 offset)
        {
            mFrontPoint = mFrontPoint + offset;
            mRearPoint = mRearPoint + offset;
        }
    }

    public class CylinderModelData : CollisionModelBaseData
    {
        //後ろ
        public Vector3 mRearPoint;

        //円柱の当たり判定の前の部分
        public Vector3 mFrontPoint;

        public void MovePosition(Vector3 offset)
        {
            mFrontPoint = mFrontPoint + offset;
            mRearPoint = mRearPoint + offset;
        }
    }
}
