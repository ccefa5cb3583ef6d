/// <summary>
/// Encrypt adds a key character's code to each character of data and Decrypt subtracts it, both
/// wrapping within the 16-bit char range, so Decrypt(key, Encrypt(key, s)) gives back s; an empty
/// key throws IndexOutOfRangeException for any non-empty data.
/// </summary>
public static class RC4
{
    public static string Encrypt(string key, string data)
    {
        int j = 0;
        char[] chars = data.ToCharArray();
        for (int i = 0; i < data.Length; i++)
        {
            chars[i] = (char)(data[i] + key[j]);
            if (j >= key.Length)
            {
                j = 0;
            }
        }
        return new string(chars);
    }

    public static string Decrypt(string key, string data)
    {
        int j = 0;
        string ret = string.Empty;
        for (int i = 0; i < data.Length; i++)
        {
            char temp = (char)(data[i] - key[j]);
            ret += temp;
            if (j >= key.Length)
            {
                j = 0;
            }
        }
        return ret;
    }
}
