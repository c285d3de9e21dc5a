/*
 * Base for pooled objects with a fixed lifecycle: a new or released object is NONE, Init moves it
 * to INIT, Set moves it to IDLE, and Release returns it to NONE. SearchAndSet scans a fixed array
 * for the first INIT or NONE slot, readies it and returns its index, so callers reuse objects
 * instead of allocating them.
 */
using ASClientOperations.Room.Game.Base;

namespace ASClientOperations.Room.Game.Base
{
    public class ReuseObject
    {
        private ReuseState mReuseState; // 使いまわし情報

        public static int SearchAndSet(ReuseObject[] array, object value = null)
        {
            if (array == null)
            {
                return -1; // NULLチェック
            }

            // Slots in any other state, such as IDLE, are skipped. The result is the slot index,
            // -1 for a null array or a failed Set, and -2 when no slot is free.
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i].mReuseState == ReuseState.INIT)
                {
                    if (array[i].Set(value) == false)
                    {
                        //INIT状態で SETに失敗するならデータが誤っているので汎用エラーを返す
                        return -1;
                    }

                    return i; // 初期化済みの空きメモリ
                }
                else if (array[i].mReuseState == ReuseState.NONE)// 未使用なら初期化して再利用
                {
                    array[i].Init();

                    if (array[i].Set(value) == false)
                    {
                        //ここまでくるとデータ自体の論理がきれていないと発生しない
                        return -1;
                    }
                    return i;
                }
            }
            return -2; // 指定された配列がすべて使用中
        }

        public ReuseState ReuseState
        {
            get { return mReuseState; }
        }

        // コンストラクタ
        public ReuseObject()
        {
            mReuseState = ReuseState.NONE;
        }

        // 初期化
        public virtual void Init()
        {
            // 初期化は必須で行う
            mReuseState = ReuseState.INIT;
        }

        // セット
        public virtual bool Set(object value = null)
        {
            mReuseState = ReuseState.IDLE;
            return true;
        }

        // 解放
        public virtual void Release()
        {
            mReuseState = ReuseState.NONE;
        }
    }
}
