/*
 * Encrypts or decrypts bytes with the RC4 stream cipher: getSBox turns the key's ASCII bytes into
 * a permutation, getRandomBytes draws keystream from it, and crypt XORs that keystream with the
 * data, so a second crypt with the same key restores the input.
 */
using System;
using System.Text;

public class DecryptEncrypt
{
	public static byte[] getSBox(String key)
	{
		ASCIIEncoding enc = new ASCIIEncoding();
		byte[] k = enc.GetBytes(key);
		byte[] sbox = new byte[256];

		for(int j=0; j<256; j++)
		{
			sbox[j] = (byte)(j);
		}
		int i = 0;
		for(int j=0; j<256; j++)
		{
			i = ((i + (int)sbox[j] + (int)k[j % k.Length])%256);
			byte temp = sbox[j];
			sbox[j] = sbox[i];
			sbox[i] = temp;
		}
		return sbox;
	}
	
	public static byte[] getRandomBytes(int len, byte[] sbox)
	{
		byte[] randomBytes = new byte[len];
		
		int i = 0;
		int j = 0;
		for(int n=0; n<len; n++)
		{
		    i = (i + 1)%256;
		    // Swaps inside the caller's sbox, so the permutation passed in is used up; crypt
		    // builds a fresh one on each call.
		    j = (j + (int)sbox[i])%256;
		    byte temp = sbox[i];
		    sbox[i] = sbox[j];
		    sbox[j] = temp;
		    randomBytes[n] = sbox[(sbox[i] + sbox[j])%256];
		}
		return randomBytes;
	}

	public static byte[] crypt(byte[] data, String key)
	{
		byte[] res = new byte[data.Length];
		byte[] sbox = DecryptEncrypt.getSBox(key);
		byte[] cipher = DecryptEncrypt.getRandomBytes(data.Length, sbox);
		for ( int j = 0; j < data.Length; ++j ) 
		{
			res[j] = (byte) (data[j] ^ cipher[j]);
		}
		return res;
	}
}
