using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Small shared helpers: a damped spring, MD5 names and sprites from raw image bytes.
/// </summary>
public static class Util
{
    /// <summary>
    /// One fixed step of a damped spring: the velocity eases at rate b toward a speed of a times the
    /// distance left, so current settles on target. Callers run it from FixedUpdate.
    /// </summary>
    public static float Spring(float current, float target, ref float velocity, float a, float b)
    {
        velocity = Mathf.Lerp(velocity, (target - current) * a, b * Time.fixedDeltaTime);
        return current + velocity * Time.fixedDeltaTime;
    }

    /// <summary>
    /// Lowercase hex MD5 of the UTF-8 text.
    /// </summary>
    public static string CalculateMD5Hash(string input)
    {
        using (var md5 = MD5.Create())
        {
            var sb = new StringBuilder();
            foreach (var b in md5.ComputeHash(Encoding.UTF8.GetBytes(input)))
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }

    /// <summary>
    /// Decodes an encoded image (PNG or JPG bytes) into a centred sprite of the given size.
    /// </summary>
    public static Sprite GetImage(int width, int height, byte[] picture)
    {
        var texture = new Texture2D(width, height);
        texture.LoadImage(picture);
        return Sprite.Create(texture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
    }
}
