/*
 * Collects log lines in a bounded in-memory queue for later retrieval instead of writing them
 * anywhere. As a ReuseObject it is reset by Init, given its level by Set with a
 * SimpleLogManagerSetData, and Release defers to the base. Each plain or Format logging call
 * enqueues only when the configured level compares at or below that call's level. DequeueAll hands
 * back everything stored and empties the queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ASClientOperations.Room.Game.Base
{
    public class SimpleLogManager : ReuseObject
    {
        //== 定数 ==//
        private static readonly int MAX_STOCK_LOG_COUNT = 500;


        //== 変数 ==//
        private LogLevel logLevel;
        /// <summary>
        /// Holds formatted messages oldest first, growing to at most 500 entries plus one overflow
        /// notice until DequeueAll empties it.
        /// </summary>
        private Queue<string> logQueue;


        //== メソッド ==//
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public SimpleLogManager()
        {
            logQueue = new Queue<string>();
        }


        public override void Init()
        {
            // An object already in the INIT state keeps its empty queue and level, so both the
            // reset below and base.Init are skipped.
            if (this.ReuseState == ReuseState.INIT)
            {
                //設定なしで再利用された場合は初期状態のままなので、初期化処理不要。
                return;
            }

            // Clearing here keeps lines from a previous use out of the next one; the level goes
            // back to NONE until Set supplies a new one.
            logQueue.Clear();
            logLevel = LogLevel.NONE;
            base.Init();
        }

        public override bool Set(object value = null)
        {
            if (value == null)
            {
                return false;
            }

            // Any value other than a SimpleLogManagerSetData throws InvalidCastException here,
            // before base.Set runs; a null value returned false above and left the level
            // unchanged.
            SimpleLogManagerSetData setData = (SimpleLogManagerSetData)value;
            // The level is stored before base.Set, so it is already in effect whatever the base
            // call returns.
            logLevel = setData.logLevel;

            return base.Set(value);
        }

        public override void Release()
        {
            base.Release();
        }


        /// <summary>
        /// ログレベルがDEBUG以下の場合。指定されたメッセージをログキューに挿入する。
        /// </summary>
        /// <param name="message">メッセージ。</param>
        public void Debug(string message)
        {
            // Plain variants pass null args, so Enqueue stores the text exactly as given with no
            // placeholder substitution.
            if (logLevel <= LogLevel.DEBUG)
            {
                Enqueue(message, null);
            }
        }

        /// <summary>
        /// ログレベルがDEBUG以下の場合。指定されたメッセージをログキューに挿入する。
        /// </summary>
        /// <param name="message">メッセージ。</param>
        public void DebugFormat(string messageFormat, params object[] args)
        {
            // With no extra args the format string is stored unchanged, placeholders included.
            if (logLevel <= LogLevel.DEBUG)
            {
                Enqueue(messageFormat, args);
            }
        }


        /// <summary>
        /// ログレベルがINFO以下の場合。指定されたメッセージをログキューに挿入する。
        /// </summary>
        /// <param name="message">メッセージ。</param>
        public void Info(string message)
        {
            if (logLevel <= LogLevel.INFO)
            {
                Enqueue(message, null);
            }
        }

        /// <summary>
        /// ログレベルがINFO以下の場合。指定されたメッセージをログキューに挿入する。
        /// </summary>
        /// <param name="message">メッセージ。</param>
        public void InfoFormat(string messageFormat, params object[] args)
        {
            if (logLevel <= LogLevel.INFO)
            {
                Enqueue(messageFormat, args);
            }
        }


        /// <summary>
        /// ログレベルがWARN以下の場合。指定されたメッセージをログキューに挿入する。
        /// </summary>
        /// <param name="message">メッセージ。</param>
        public void Warn(string message)
        {
            if (logLevel <= LogLevel.WARN)
            {
                Enqueue(message, null);
            }
        }

        /// <summary>
        /// ログレベルがWARN以下の場合。指定されたメッセージをログキューに挿入する。
        /// </summary>
        /// <param name="message">メッセージ。</param>
        public void WarnFormat(string messageFormat, params object[] args)
        {
            if (logLevel <= LogLevel.WARN)
            {
                Enqueue(messageFormat, args);
            }
        }


        /// <summary>
        /// ログレベルがERROR以下の場合。指定されたメッセージをログキューに挿入する。
        /// </summary>
        /// <param name="message">メッセージ。</param>
        public void Error(string message)
        {
            if (logLevel <= LogLevel.ERROR)
            {
                Enqueue(message, null);
            }
        }

        /// <summary>
        /// ログレベルがERROR以下の場合。指定されたメッセージをログキューに挿入する。
        /// </summary>
        /// <param name="message">メッセージ。</param>
        public void ErrorFormat(string messageFormat, params object[] args)
        {
            if (logLevel <= LogLevel.ERROR)
            {
                Enqueue(messageFormat, args);
            }
        }


        /// <summary>
        /// ログレベルがFATAL以下の場合。指定されたメッセージをログキューに挿入する。
        /// </summary>
        /// <param name="message">メッセージ。</param>
        public void Fatal(string message)
        {
            if (logLevel <= LogLevel.FATAL)
            {
                Enqueue(message, null);
            }
        }

        /// <summary>
        /// ログレベルがFATAL以下の場合。指定されたメッセージをログキューに挿入する。
        /// </summary>
        /// <param name="message">メッセージ。</param>
        public void FatalFormat(string messageFormat, params object[] args)
        {
            if (logLevel <= LogLevel.FATAL)
            {
                Enqueue(messageFormat, args);
            }
        }


        /// <summary>
        /// 積まれているログをすべて取得する。取得後にログのログキューはすべて削除される。
        /// </summary>
        /// <returns>ログ配列。</returns>
        public string[] DequeueAll()
        {
            // ToArray copies in oldest-first order, and clearing afterwards frees room for 500 new
            // entries; an empty queue yields an empty array.
            string[] logArray = logQueue.ToArray();
            logQueue.Clear();
            return logArray;
        }


        //== プライベート ==//
        /// <summary>
        /// メッセージをフォーマットに当てはめてログキューに挿入する。
        /// </summary>
        /// <param name="message">メッセージフォーマット。</param>
        /// <param name="args">メッセージにくっつければ追加できる引数。</param>
        /// <returns>成功したかどうか。</returns>
        private bool Enqueue(string messageFormat, params object[] args)
        {
            //キューが満タンの場合は新しいログを破棄する。
            if (logQueue.Count > MAX_STOCK_LOG_COUNT)
            {
                // Past the notice the queue holds 501 entries, and every further message is
                // dropped silently until DequeueAll runs.
                return false;
            }
            // At exactly 500 entries the incoming message is replaced by a single notice, making
            // 501, so whoever drains the queue learns that lines were lost.
            if (logQueue.Count == MAX_STOCK_LOG_COUNT)
            {
                logQueue.Enqueue("Log has accumulated. Use Method DequeueAll.");
                return false;
            }
        
            //引数がない場合
            if (args == null || args.Length == 0)
            {
                logQueue.Enqueue(messageFormat);
                return true;
            }

            //引数がある場合

            //フォーマットを作りあげる
            int argIndex = 0;
            // Placeholders are substituted one argument at a time, so text inserted for {0} is
            // itself searched for {1} and later markers; e.g. "{0}{1}" with ("{1}", 7) becomes
            // "77".
            bool successFlg = true;
            // Each "{n}" is replaced as plain text, in order. Unlike string.Format, alignment or
            // format specifiers such as "{0:X}" are not matched. A null item is replaced with
            // an empty string.
            foreach (var item in args)
            {
                string replaceChar = "{" + argIndex + "}";
                try
                {
                    messageFormat = messageFormat.Replace(replaceChar, item != null ? item.ToString() : string.Empty);
                }
                catch (ArgumentNullException)
                {
                    successFlg = false;
                }
                catch (ArgumentException)
                {
                    successFlg = false;
                }
                ++argIndex;
                // A failed replacement stops the loop, and the whole message is discarded with
                // false returned.
                if(!successFlg)
                {
                    break;
                }
            }

            if (successFlg)
            {
                logQueue.Enqueue(messageFormat);
                return true;
            }
            return false;
        }
    }


}
