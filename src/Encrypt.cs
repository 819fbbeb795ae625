/*
 * Encrypts and decrypts data with AES, using a single fixed key and IV held in static fields.
 * EncryptByteArray and DecryptByteArray are the public pair. Each builds a fresh AesManaged from
 * encryptKey and encryptIV, so output of one decrypts with the other only while both fields keep
 * the same values. Both catch every exception, print it and return null; that includes null or
 * empty input. The private string pair instead derives its key and IV from a password, and carries
 * text as Base64 of UTF-16 bytes.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;

internal static class Encrypt
{
	/// <summary>
	/// Both strings become bytes through UTF-8. The key must come to 16, 24 or 32 bytes and the IV
	/// to 16 bytes, or the Key or IV setter throws and the caller gets null.
	/// </summary>
	public static string encryptKey = "1234567890123456";
	public static string encryptIV = "1234567890123456";

	/// <summary>
	/// 암호화 byte 배열을 반환해준다.
	/// </summary>
	/// <returns>암호화된 byte배열</returns>
	/// <param name="_targetArray">Target array.</param>
	public static byte[] EncryptByteArray(byte[] _targetArray)
	{
		try 
		{
			if (_targetArray == null || _targetArray.Length <= 0) 
			{
				throw new ArgumentNullException("Encrypt Target Array");
			}
			
			using(AesManaged aesManaged = new AesManaged()) 
			{
				aesManaged.KeySize = 128;
				aesManaged.Key = Encoding.UTF8.GetBytes(encryptKey);
				aesManaged.IV = Encoding.UTF8.GetBytes(encryptIV);
				// PKCS7 always pads, so 5 input bytes encrypt to 16 and exactly 16 bytes encrypt
				// to 32. DecryptByteArray relies on the AesManaged default padding, which is also
				// PKCS7.
				aesManaged.Padding = PaddingMode.PKCS7;
				ICryptoTransform encryptor = aesManaged.CreateEncryptor(aesManaged.Key, aesManaged.IV);

				using(MemoryStream resultStream = new MemoryStream()) 
				{
					using(CryptoStream cryptStream = new CryptoStream(resultStream, encryptor, CryptoStreamMode.Write)) 
					{
						cryptStream.Write(_targetArray, 0, _targetArray.Length);
						// Closing flushes the final padded block into resultStream, so ToArray has
						// to come after it. MemoryStream.ToArray still works on a closed stream.
						cryptStream.Close();
					}
					return resultStream.ToArray();
				}
			}
		}
		catch(Exception e) 
		{
			Console.WriteLine(e);
			return null;
		}
		
	}
	
	/// <summary>
	/// 복호화 byte 배열을 반환해준다.
	/// </summary>
	public static byte[] DecryptByteArray(byte[] _targetArray)
	{
		try
		{
			if (_targetArray == null || _targetArray.Length <= 0)
			{
				throw new ArgumentException("Decrypt Target Array");
			}
			
			using(AesManaged aesManaged = new AesManaged()) 
			{
				aesManaged.KeySize = 128;
				aesManaged.Key = Encoding.UTF8.GetBytes(encryptKey);
				aesManaged.IV = Encoding.UTF8.GetBytes(encryptIV);
				
				ICryptoTransform decryptor = aesManaged.CreateDecryptor(aesManaged.Key, aesManaged.IV);
				
				using(MemoryStream resultStream = new MemoryStream(_targetArray))
				{
					using(CryptoStream cryptStream = new CryptoStream(resultStream, decryptor, CryptoStreamMode.Read))
					{
						// Plaintext is never longer than its ciphertext, so a buffer of the input
						// length is enough. The array is then trimmed to the count actually read;
						// 32 ciphertext bytes from a 16-byte plaintext give 16.
						byte[] tmpResult = new byte[_targetArray.Length];
						int length = cryptStream.ReadAtLeast(tmpResult, tmpResult.Length, false);
						cryptStream.Close();
						Array.Resize(ref tmpResult, length);
						
						return tmpResult;
					}
				}
			}
		}
		catch(Exception e) 
		{
			Console.WriteLine(e);
			return null;
		}
		
		
	}

	private static string EncryptString(string InputText, string Password)
	{

		RijndaelManaged RijndaelCipher = new RijndaelManaged();

        // Text is taken as UTF-16 bytes, so DecryptString must decode with Encoding.Unicode as
        // well.
        byte[] PlainText = System.Text.Encoding.Unicode.GetBytes(InputText);

        // The salt is the ASCII digits of the password length: a 10-character password gives the
        // two bytes of "10".
        byte[] Salt = System.Text.Encoding.ASCII.GetBytes(Password.Length.ToString());

        PasswordDeriveBytes SecretKey = new PasswordDeriveBytes(Password, Salt);

		// Successive GetBytes calls continue one derived stream, so the 32-byte key and 16-byte IV
		// must be requested in this same order when decrypting.
		ICryptoTransform Encryptor = RijndaelCipher.CreateEncryptor(SecretKey.GetBytes(32), SecretKey.GetBytes(16));

        MemoryStream memoryStream = new MemoryStream();

		CryptoStream cryptoStream = new CryptoStream(memoryStream, Encryptor, CryptoStreamMode.Write);

		cryptoStream.Write(PlainText, 0, PlainText.Length);
		cryptoStream.FlushFinalBlock();

		byte[] CipherBytes = memoryStream.ToArray();

	    memoryStream.Close();

		cryptoStream.Close();

		string EncryptedData = Convert.ToBase64String(CipherBytes);

		return EncryptedData;

	}

	private static string DecryptString(string InputText, string Password)
	{

		RijndaelManaged RijndaelCipher = new RijndaelManaged();

        byte[] EncryptedData = Convert.FromBase64String(InputText);

        byte[] Salt = System.Text.Encoding.ASCII.GetBytes(Password.Length.ToString());

        PasswordDeriveBytes SecretKey = new PasswordDeriveBytes(Password, Salt);

        ICryptoTransform Decryptor = RijndaelCipher.CreateDecryptor(SecretKey.GetBytes(32), SecretKey.GetBytes(16));

        MemoryStream memoryStream = new MemoryStream(EncryptedData);

        CryptoStream cryptoStream = new CryptoStream(memoryStream, Decryptor, CryptoStreamMode.Read);

        byte[] PlainText = new byte[EncryptedData.Length];

        int DecryptedCount = cryptoStream.ReadAtLeast(PlainText, PlainText.Length, false);

        memoryStream.Close();

        cryptoStream.Close();

        // Only DecryptedCount bytes are decoded, which drops the unused tail of the buffer sized
        // to the ciphertext.
        string DecryptedData = System.Text.Encoding.Unicode.GetString(PlainText, 0, DecryptedCount);

		return DecryptedData;
	
	}

}
