/*
 * XORs each char with one fixed key, so the output keeps the input's length, and a null text
 * throws.
 */
using System.Text;

// 对称加密 两次得原文
public static class EncryptorDecryptor
{
    private static int key = 129;

    public static string EncryptDecrypt(string text)
    {
        StringBuilder sb = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; i++)
        {
            sb.Append((char)(text[i] ^ key));
        }
        return sb.ToString();
    }
}
