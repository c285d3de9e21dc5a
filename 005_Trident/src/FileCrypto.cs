/*
 * Wraps streams in Triple DES CryptoStreams whose 24-byte key and 8-byte IV come from
 * System.Random seeded with the caller's int, so the same seed always rebuilds the same key and
 * IV. Encrypt writes through the stream and Decrypt reads from it, both sharing one provider.
 */
using System.Security.Cryptography;
using System.IO;

public class FileCrypto : FileIO.CryptoClass
{
    private TripleDESCryptoServiceProvider mTDes;

    public FileCrypto()
    {
        mTDes = new TripleDESCryptoServiceProvider();

    }

    public SymmetricAlgorithm GetInstance()
    {
        return mTDes;
    }
    
    public CryptoStream Encrypt(Stream src,int seed)
    {
        byte[] key = null;
        byte[] iv = null;
        if (!getKeyData(out key,out iv,seed))
        {
        }

        return new CryptoStream(src, mTDes.CreateEncryptor(key, iv), CryptoStreamMode.Write);
    }


    public CryptoStream Decrypt(Stream src, int seed)
    {
        byte[] key = null;
        byte[] iv = null;
        if(!getKeyData(out key, out iv, seed))
        {
        }

        return new CryptoStream(src, mTDes.CreateDecryptor(key, iv), CryptoStreamMode.Read);
    }

    /// <summary>
    /// Key bytes are drawn first, then IV bytes, from one generator. Changing that order changes
    /// the key and IV made for a given seed.
    /// </summary>
    private bool getKeyData(out byte[] key, out byte[] iv,int seed)
    {
        key = new byte[24];
        iv = new byte[8];

        System.Random rnd = new System.Random(seed);
        for (int i = 0; i < key.Length; ++i)
        {
            key[i] = (byte)rnd.Next(0, 256);
        }

        for (int i = 0; i < iv.Length; ++i)
        {
            iv[i] = (byte)rnd.Next(0, 256);
        }

        return true;
    }
}
