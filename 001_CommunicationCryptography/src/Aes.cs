/*
 * Encrypts text or a Hashtable with AES in CBC mode and returns Base64, and decrypts such Base64
 * back to text. The Hashtable overload turns its entries into a flat JSON object of string values,
 * escaping each value, then passes the text to the string overload. The key comes from password
 * and salt through Rfc2898DeriveBytes. Encrypt keeps salt, IV, password and the derived key in
 * static fields and derives again only when one of them changes. Decrypt derives its key on every
 * call, but when salt or IV is omitted it first reuses the bytes kept by the latest Encrypt, so
 * the order of calls decides which values it uses.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Communication.Cryptography
{
    /// <summary>
    /// AES(CBC)による文字列および辞書の暗号化・復号化
    /// </summary>
    public static class Aes
    {
        /// <summary>
        /// Default salt, used when the caller passes null or empty. Rfc2898DeriveBytes needs its
        /// UTF-8 bytes to be at least 8 long.
        /// </summary>
        private const string DEF_SALT = "SALT_PLACEHOLDER";
        /// <summary>
        /// Default IV, used when none is given. Its UTF-8 bytes must be 16 long, the AES block
        /// size, or creating the transform throws.
        /// </summary>
        private const string DEF_IV = "IV__PLACEHOLDER_";

        /// <summary>
        /// Byte forms of the last salt, IV and derived key from Encrypt. Decrypt also reads the
        /// salt and IV bytes when its own arguments are empty.
        /// </summary>
        private static byte[] SALT_BYTES;
        private static byte[] IV_BYTES;
        private static byte[] KEY_BYTES;

        /// <summary>
        /// Text of the last salt, IV and password. Encrypt compares new arguments against these to
        /// decide whether KEY_BYTES must be derived again.
        /// </summary>
        private static string PASSWORD;
        private static string SALT;
        private static string IV;

        /// <summary>
        /// 辞書を暗号化する
        /// </summary>
        /// <param name="_hash">暗号化したい辞書オブジェクト</param>
        /// <param name="_pwd">暗号化キー</param>
        /// <param name="_salt">ソルト（String型ﾊﾞｲﾄ長16文字指定 ただしデフォルトで別途指定しているのでnullでも可）</param>
        /// <param name="_iv">IV（ﾊﾞｲﾄ長16文字指定 ただしデフォルトで別途指定しているのでnullでも可）</param>
        /// <returns>暗号化された文字列</returns>
        public static string Encrypt( Hashtable _hash, string _pwd, string _salt = null, string _iv = null )
        {
            string json = "{";
            // Entries come out in Hashtable order, not insertion order. A null value throws at the
            // ToString call.
            foreach ( DictionaryEntry entry in _hash )
            {
                string value = entry.Value.ToString();
                // Only values are escaped; keys are written with ToString as they are. For
                // example, the value x"y becomes x\"y, so the entry is "a":"x\"y".
                value = ReplaceEscapeChar( value );
                json += string.Format( "\"{0}\":\"{1}\",", entry.Key.ToString(), value );
            }
            // Drops the trailing comma. An empty table skips this and yields "{}".
            if ( json.Length > 1 )
            {
                json = json.Substring( 0, json.Length - 1);
            }
            json += "}";

            return Encrypt( json, _pwd, _salt, _iv );
        }

        private static string ReplaceEscapeChar( string _base )
        {
            // In the C# string, \b and \f are the backspace and form-feed characters, not regex
            // escapes. The pattern therefore matches a backslash, a quote, or one of five control
            // characters.
            return Regex.Replace( _base, "\\\\|\\\"|\r|\n|\b|\f|\t", new MatchEvaluator( EscapeChar ) );
        }

        private static string EscapeChar( Match _m )
        {
            string rtn = null;

            // Maps each matched character to its two-character JSON escape.
            switch ( _m.Value )
            {
                case "\\":
                    rtn = "\\\\";
                    break;
                case "\"":
                    rtn = "\\\"";
                    break;
                case "\r":
                    rtn = "\\r";
                    break;
                case "\n":
                    rtn = "\\n";
                    break;
                case "\b":
                    rtn = "\\b";
                    break;
                case "\f":
                    rtn = "\\f";
                    break;
                case "\t":
                    rtn = "\\t";
                    break;
            }

            // Keeps the matched text unchanged if no case applied.
            rtn = rtn ?? _m.Value;

            return rtn;
        }

        /// <summary>
        /// 基本的な文字列を暗号化する(なおバイト形式でないと日本語暗号化できない 暗号後はすべてBASE64に書き換え）
        /// </summary>
        /// <param name="_plainText">暗号化前文字列</param>
        /// <param name="_pwd">キー</param>
        /// <param name="_salt">ソルト（String型ﾊﾞｲﾄ長16文字指定 ただしデフォルトで別途指定しているのでnullでも可）</param>
        /// <param name="_iv">IV（ﾊﾞｲﾄ長16文字指定 ただしデフォルトで別途指定しているのでnullでも可）</param>
        public static string Encrypt( string _plainText, string _pwd, string _salt = null, string _iv = null )
        {
            // 暗号化対象をByte化
            byte[] open_Bytes = Encoding.UTF8.GetBytes( _plainText );

            //暗号化鍵(バイト長は256bit=32バイト)
            int secKeyByteLength = 256;

            //任意のIV(指定なしでもデフォルトを使用）
            string iv = !string.IsNullOrEmpty( _iv ) ? _iv : DEF_IV;

            //任意のsaltの生成(指定なしでもデフォルトを使用）
            string salt = !string.IsNullOrEmpty( _salt ) ? _salt : DEF_SALT;

            //暗号鍵生成のタイミングと以前と変更があったかどうか
            if (
                string.IsNullOrEmpty( SALT ) || string.IsNullOrEmpty( IV ) || string.IsNullOrEmpty( PASSWORD ) ||
                !salt.Equals( SALT ) || !iv.Equals( IV ) || !_pwd.Equals( PASSWORD )
                )
            {
                // All six fields are set together, so the next call with the same arguments reuses
                // KEY_BYTES without deriving again.
                IV = iv;
                SALT = salt;
                PASSWORD = _pwd;

                IV_BYTES = Encoding.UTF8.GetBytes( IV );
                SALT_BYTES = Encoding.UTF8.GetBytes( SALT );
                // ソルトを使用した擬似ランダムバイト列の生成
                var deriveBytes = new Rfc2898DeriveBytes( PASSWORD, SALT_BYTES );

                //使用する鍵を生成　戻り値はバイトの配列
                KEY_BYTES = deriveBytes.GetBytes( secKeyByteLength / 8 ); //256ビット
            }

            //暗号化オブジェクトの生成
            using ( var rijndael = new RijndaelManaged() )
            {
                //CBCモードにして、
                rijndael.Mode = CipherMode.CBC;

                // 暗号化インスタンスの生成
                using ( ICryptoTransform encryptor = rijndael.CreateEncryptor( KEY_BYTES, IV_BYTES ) )
                {
                    // メモリ上にストリームを作成
                    using ( MemoryStream msEncrypt = new MemoryStream() )
                    {
                        // 暗号化オブジェクトのストリームを作成
                        using ( CryptoStream csEncrypt = new CryptoStream( msEncrypt, encryptor, CryptoStreamMode.Write ) )
                        {
                            // 暗号化ストリームに書き込む（暗号化ストリームに流れるだけ）
                            csEncrypt.Write( open_Bytes, 0, open_Bytes.Length );
                            // CBCの場合は穴埋めをつけるようにする末尾パディング
                            csEncrypt.FlushFinalBlock();

                            // PKCS7 padding rounds up to whole 16-byte blocks. For example, "abc"
                            // (3 bytes) gives 16 cipher bytes, which is 24 Base64 characters.
                            return Convert.ToBase64String( msEncrypt.ToArray() );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 暗号記号を復号化する
        /// </summary>
        public static string Decrypt( string _cipherText, string _pwd, string _salt = null, string _iv = null )
        {
            // 復号化対象をByte化
            byte[] encrypt_Bytes = Convert.FromBase64String( _cipherText.Replace( ' ', '+' ) );
            // The buffer is as long as the ciphertext. Padded plaintext is never longer than that,
            // so one buffer holds the whole result.
            byte[] decryptedBytes = new byte[encrypt_Bytes.Length];

            //暗号化鍵(バイト長は256bit=32バイト)
            int secKeyByteLength = 256;

            //ここにEnryptで指定したのと同じivを入れる
            var iv = !string.IsNullOrEmpty( _iv ) ? Encoding.UTF8.GetBytes( _iv ) : ( IV_BYTES ?? Encoding.UTF8.GetBytes( DEF_IV ) );

            //ここにEnryptで指定したのと同じsaltを入れる
            byte[] salt = !string.IsNullOrEmpty( _salt ) ? Encoding.UTF8.GetBytes( _salt ) : ( SALT_BYTES ?? Encoding.UTF8.GetBytes( DEF_SALT ) );

            // ソルトを使用した擬似ランダムバイト列の生成
            var deriveBytes = new Rfc2898DeriveBytes( _pwd, salt );

            //使用する鍵を生成　戻り値はバイトの配列
            var key = deriveBytes.GetBytes( secKeyByteLength / 8 ); //256ビット

            //復号化オブジェクトの生成
            using ( var rijndael = new RijndaelManaged() )
            {
                //CBCモードにして、
                rijndael.Mode = CipherMode.CBC;

                //復号化オブジェクトのインスタンス作成
                using ( ICryptoTransform decryptor = rijndael.CreateDecryptor( key, iv ) )
                {
                    //バイト変換したデータを展開する
                    using ( MemoryStream msDecrypt = new MemoryStream( encrypt_Bytes ) )
                    {
                        // 復号化オブジェクトのストリームを作成
                        using ( CryptoStream csDecrypt = new CryptoStream( msDecrypt, decryptor, CryptoStreamMode.Read ) )
                        {
                            // Reads until the buffer is full or the stream ends, and returns the
                            // count actually read. For example, 16 plaintext bytes encrypt to 32
                            // bytes, so this returns 16 from a 32-byte buffer. TrimEnd then strips
                            // any trailing NUL characters from the text.
                            int length = csDecrypt.ReadAtLeast( decryptedBytes, decryptedBytes.Length, false );

                            // 末尾のnull文字は削除
                            return Encoding.UTF8.GetString( decryptedBytes, 0, length ).TrimEnd( '\0' );
                        }
                    }
                }
            }
        }
    }
}
