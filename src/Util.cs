/*
 * Static helpers shared across the game: frame-based coroutines (real-time waits, delayed calls,
 * bullet time), speed unit conversion, gzip/Base64 string packing, rich-text colour tags, easing
 * and spline interpolation, number, price and time formatting, and a few Transform, Component and
 * camera utilities. The delayed-call helpers run their coroutines on CGame.Instance, and the blur
 * capture borrows ZZPostEffect.instance for a single render. The time formatters, TryParse helpers
 * and FormatCash write to shared static scratch fields, so they are meant to be called one at a
 * time from the main thread.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Globalization;

public static class Util
{

    #region FUNCTIONS
    /// <summary>
    /// Waits on realtimeSinceStartup rather than scaled time, so it keeps counting while BulletTime
    /// lowers Time.timeScale; it yields once per frame, and a time of zero or less ends at the
    /// first check without yielding.
    /// </summary>
    public static IEnumerator WaitForRealSeconds(float time)
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time)
        {
            yield return null;
        }
    }
    #region KNIGHTSPEED
    public static float Kmph_to_mps(float v)
    {
        // One km/h is 1000/3600 m/s, so 90 km/h gives 25 m/s, and Mps_to_kmph turns 25 back into
        // 90 with the factor 3.6.
        return v * 0.2777777f;
    }
    public static float Mps_to_kmph(float v)
    {
        return v * 3.6f;
    }
    #endregion
    #region STRING_COMPRESS_DECOMPRESS
    /// <summary>
    /// Compress string and return base64
    /// </summary>
    public static string CompressString(string source)
    {
        byte[] inputBytes = UTF8Encoding.UTF8.GetBytes(source);
        byte[] outBytes = new byte[50000];
        // The output buffer is a fixed 50000 bytes; gzip returns how many bytes it wrote, and only
        // that prefix is copied out for encoding.
        int compressedLength = lzip.gzip(inputBytes, outBytes, 6, true, true);
        byte[] bytes = new byte[compressedLength];
        for (int i = 0; i < compressedLength; i++)
        {
            bytes[i] = outBytes[i];
        }

        // The Base64 text is what DecompressString(string) expects back.
        string resultStrAfter = Convert.ToBase64String(bytes, Base64FormattingOptions.None);
        return resultStrAfter;
    }

    public static byte[] CompressBytes(byte[] source)
    {
        byte[] result = lzip.compressBuffer(source, 6);
        return result;
    }
    /// <summary>
    /// Decompress Base64 string and return real string
    /// </summary>
    public static string DecompressString(string zip)
    {
        byte[] bytes = Convert.FromBase64String(zip);
        // Reads the last four bytes of the stream as an Int32 and sizes the output buffer to that
        // value, but never below 50000; for example a trailing value of 120000 gives a 120000-byte
        // buffer.
        byte[] outBytes = new byte[Math.Max(50000, BitConverter.ToInt32(bytes, bytes.Length - 4))];
        // Only the first unGzipLength bytes hold data; the rest of the oversized buffer is
        // discarded before UTF-8 decoding.
        int unGzipLength = lzip.unGzip(bytes, outBytes, true, true);
        byte[] resultCvtBack = new byte[unGzipLength];
        for (int i = 0; i < unGzipLength; i++)
        {
            resultCvtBack[i] = outBytes[i];
        }
        string result = System.Text.Encoding.UTF8.GetString(resultCvtBack);
        return result;
    }

    public static byte[] DecompressString(byte[] zip)
    {
        // This overload pairs with CompressBytes, not with the Base64 string form.
        byte[] result = lzip.decompressBuffer(zip);
        return result;
    }
    #endregion STRING_COMPRESS_DECOMPRESS
    #region COLORIZE
    /// <summary>
    /// Indexed by Colorize; a colorCode outside 0 to 7 throws IndexOutOfRangeException.
    /// </summary>
    private static string[] colorCodes = { "fff", "112", "ac6", "CD8", "fc5", "DD2222", "D88", "DEEF33" };
    public static string Colorize(this float f, int colorCode = 2)
    {
        // The float is turned into text by string concatenation, so it follows the current
        // culture's number format.
        return Colorize(f + string.Empty, colorCode);
    }

    public static string Colorize(this string s, int colorCode = 2)
    {
        // For example "5".Colorize() with the default index 2 gives "<color=#ac6>5</color>".
        return string.Format("<color=#{0}>{1}</color>", colorCodes[colorCode], s);
    }

    private const string removeColorfulStringPattern = "#([a-fA-F0-9]{6}|[a-fA-F0-9]{3})"; //used by RemoveColorString

    public static string RemoveColorString(string s)
    {
        // The hex colour is stripped first so that an opening tag becomes "<color=>", which the
        // next replace can then match; any other '#' followed by three or six hex digits in the
        // text is removed too.
        s = Regex.Replace(s, removeColorfulStringPattern, string.Empty);
        s = s.Replace("<color=>", string.Empty);
        s = s.Replace("</color>", string.Empty);
        // All square brackets are dropped, not only ones around colour markup.
        s = s.Replace("[", string.Empty);
        s = s.Replace("]", string.Empty);
        return s;
    }
    #endregion COLORIZE

    #region TRANSFORM_FUNCS
    public static Transform FindChildWithName(Transform root, string name)
    {
        // Depth-first: each child is compared by name before its own subtree is searched, so the
        // first match in that order wins; null means no descendant has the name, and root itself
        // is never compared.
        for (int i = 0; i < root.childCount; i++)
        {
            if (root.GetChild(i).gameObject.name == name)
            {
                return root.GetChild(i);
            }
            var result = Util.FindChildWithName(root.GetChild(i), name);
            if (result != null && result.gameObject.name == name)
            {
                return result;
            }
        }

        return null;
    }

    //http://forum.unity3d.com/threads/33247-Quaternion-Slerp-having-trouble-with-smoothed-motion/page2
    public static Vector3 Hermite(Vector3 P1, Vector3 T1, Vector3 P2, Vector3 T2, float t)
    {
        float t3 = Mathf.Pow(t, 3);
        float t2 = Mathf.Pow(t, 2);
        // Cubic Hermite basis weights: at t = 0 the result is P1, at t = 1 it is P2, and T1 and T2
        // set the tangents at those ends.
        float h00 = 2 * t3 - 3 * t2 + 1;
        float h01 = -2 * t3 + 3 * t2;
        float h10 = t3 - 2 * t2 + t;
        float h11 = t3 - t2;
        return h00 * P1 + h01 * P2 + h10 * T1 + h11 * T2;
    }

    /// <summary>
    /// value at time t
    /// </summary>
    /// <param name="b">beginning</param>
    /// <param name="c">change</param>
    /// <param name="d">duration</param>
    public static float EaseBounce(float t, float b, float c, float d) //t : time, b : begin value, c : change in value, d : duration
    {
        // Dividing by d turns t into a 0 to 1 fraction; the curve is four parabolas split at
        // 1/2.75, 2/2.75 and 2.5/2.75. At t = d the last branch gives 7.5625 times (1 -
        // 2.625/2.75)^2 = 0.015625, plus 0.984375 = 1, so the result is exactly b + c.
        if ((t /= d) < (1.0f / 2.75f))
        {
            return c * (7.5625f * t * t) + b;
        }
        else if (t < (2 / 2.75f))
        {
            return c * (7.5625f * (t -= (1.5f / 2.75f)) * t + 0.75f) + b;
        }
        else if (t < (2.5 / 2.75))
        {
            return c * (7.5625f * (t -= (2.25f / 2.75f)) * t + 0.9375f) + b;
        }
        else
        {
            return c * (7.5625f * (t -= (2.625f / 2.75f)) * t + 0.984375f) + b;
        }
    }

    public static float Hermite(float start, float end, float value)
    {
        // Uses the smoothstep polynomial 3v² - 2v³, so value 0.5 gives the midpoint; value is not
        // clamped, so outside 0 to 1 it extrapolates.
        return Mathf.Lerp(start, end, value * value * (3.0f - 2.0f * value));
    }

    public static float Sinerp(float start, float end, float value)
    {
        // Sinerp starts fast and slows into end, while Coserp below starts slowly and speeds up.
        return Mathf.Lerp(start, end, Mathf.Sin(value * Mathf.PI * 0.5f));
    }

    public static float Coserp(float start, float end, float value)
    {
        return Mathf.Lerp(start, end, 1.0f - Mathf.Cos(value * Mathf.PI * 0.5f));
    }

    public static Vector3 Coserp(Vector3 start, Vector3 end, float value)
    {
        return new Vector3(Util.Coserp(start.x, end.x, value),
            Util.Coserp(start.y, end.y, value),
            Util.Coserp(start.z, end.z, value));
    }

    public static float Berp(float start, float end, float value)
    {
        value = Mathf.Clamp01(value);
        // Overshoots end and settles back: at value 0 the sine term is 0 and the result is start;
        // at 1 the (1 - value) factors vanish and the result is exactly end. Berp2 follows the
        // same shape with slightly smaller constants.
        value = (Mathf.Sin(value * Mathf.PI * (0.2f + 2.5f * value * value * value)) * Mathf.Pow(1f - value, 2.2f) + value) * (1f + (1.2f * (1f - value)));
        return start + (end - start) * value;
    }

    public static float Berp2(float start, float end, float value)
    {
        value = Mathf.Clamp01(value);
        value = (Mathf.Sin(value * Mathf.PI * (0.2f + 2.3f * value * value * value)) * Mathf.Pow(1f - value, 2.1f) + value) * (1f + (1.1f * (1f - value)));
        return start + (end - start) * value;
    }

    public static Vector3 Berp(Vector3 start, Vector3 end, float value)
    {
        return new Vector3(Util.Berp(start.x, end.x, value),
            Util.Berp(start.y, end.y, value),
            Util.Berp(start.z, end.z, value));
    }

    public static Vector3 Berp2(Vector3 start, Vector3 end, float value)
    {
        return new Vector3(Util.Berp2(start.x, end.x, value),
            Util.Berp2(start.y, end.y, value),
            Util.Berp2(start.z, end.z, value));
    }

    /// <summary>
    /// value lies between min and max
    /// </summary>
    public static float SmoothStep(float x, float min, float max)
    {
        // After clamping, v is the 0 to 1 position of x between min and max, and the return is 3v²
        // - 2v³; for v = 0.25 that is 0.1875 - 0.03125 = 0.15625. min must differ from max, since
        // equal bounds make 0/0, which is NaN.
        x = Mathf.Clamp(x, min, max);
        float v1 = (x - min) / (max - min);
        float v2 = (x - min) / (max - min);
        return -2 * v1 * v1 * v1 + 3 * v2 * v2;
    }

    public static float Lerp(float start, float end, float value)
    {
        // Not clamped, so value above 1 or below 0 extrapolates past the ends.
        return ((1.0f - value) * start) + (value * end);
    }

    public static Vector3 NearestPoint(Vector3 lineStart, Vector3 lineEnd, Vector3 point)
    {
        var lineDirection = Vector3.Normalize(lineEnd - lineStart);
        // Projects point onto the infinite line through both points; for a normalized direction
        // the denominator is 1, so this is the signed distance from lineStart along the line.
        var closestPoint = Vector3.Dot(point - lineStart, lineDirection) / Vector3.Dot(lineDirection, lineDirection);
        return lineStart + (closestPoint * lineDirection);
    }

    public static Vector3 NearestPointStrict(Vector3 lineStart, Vector3 lineEnd, Vector3 point)
    {
        var fullDirection = lineEnd - lineStart;
        var lineDirection = Vector3.Normalize(fullDirection);
        var closestPoint = Vector3.Dot(point - lineStart, lineDirection) / Vector3.Dot(lineDirection, lineDirection);
        // Clamping the projected distance to the segment length keeps the result on the segment:
        // with start (0,0,0), end (10,0,0) and point (15,3,0) the distance 15 is clamped to 10,
        // giving (10,0,0).
        return lineStart + (Mathf.Clamp(closestPoint, 0.0f, Vector3.Magnitude(fullDirection)) * lineDirection);
    }


    public static float Bounce(float x)
    {
        // The sine's frequency grows with (x+1)² while the (1 - x) factor shrinks the amplitude,
        // so the bounces get quicker and lower and reach 0 at x = 1.
        return Mathf.Abs(Mathf.Sin(6.28f * (x + 1f) * (x + 1f)) * (1f - x));
    }

    public static bool Approx(float val, float about, float range)
    {
        // The comparison is strict, so a range of 0 always returns false.
        return ((Mathf.Abs(val - about) < range));
    }

    public static bool Approx(Vector3 val, Vector3 about, float range)
    {
        // Comparing squared lengths gives the same result as comparing distances without a square
        // root.
        return ((val - about).sqrMagnitude < range * range);
    }

    /// <summary>
    /// Lerps from start to end, but accounts for rotation
    /// </summary>
    public static float Clerp(float start, float end, float value)
    {
        var min = 0.0f;
        var max = 360.0f;
        var half = Mathf.Abs((max - min) / 2.0f);
        var retval = 0.0f;
        var diff = 0.0f;

        // Angles are in degrees, and the gap is taken the short way round the circle: from 350 to
        // 10 the difference -340 is below -180, so diff is (10 + 10) * value and value 0.5 returns
        // 360; the result is not wrapped back into 0 to 360.
        if ((end - start) < -half)
        {
            diff = ((max - start) + end) * value;
            retval = start + diff;
        }
        else if ((end - start) > half)
        {
            diff = -((max - end) + start) * value;
            retval = start + diff;
        }
        else
        {
            retval = start + (end - start) * value;
        }

        return retval;
    }

    // Program Control Points from http://forum.unity3d.com/threads/33247-Quaternion-Slerp-having-trouble-with-smoothed-motion/page3
    public static Vector3 ComputeSplinePoint(float t, int segmentNumber, Vector3[] controlPoints)
    {
        // segmentNumber must be at least 1 and at most Length - 3, since the curve between points
        // segmentNumber and segmentNumber+1 needs one neighbour on each side.
        if (controlPoints == null || controlPoints.Length < 4)
        {
            return Vector3.zero;
        }

        Vector3 P0 = controlPoints[segmentNumber - 1];
        Vector3 P1 = controlPoints[segmentNumber];
        Vector3 P2 = controlPoints[segmentNumber + 1];
        Vector3 P3 = controlPoints[segmentNumber + 2];

        Single fTension = 0.5f; // 0.5 equivale a catmull-catmull-rom
        // Each tangent is half the difference of the two neighbouring points, so the curve passes
        // through P1 and P2.
        Vector3 T1 = (P2 - P0) * fTension; //(A1.1)
        Vector3 T2 = (P3 - P1) * fTension; //(A1.2)

        return Util.Hermite(P1, T1, P2, T2, t); //(A1.4)
    }


    /// <summary>
    /// Nothing is scheduled and null is returned when CGame.Instance is missing; the coroutine
    /// stops if that object is destroyed or deactivated, and WaitForSeconds counts scaled time, so
    /// BulletTime stretches the delay.
    /// </summary>
    public static Coroutine CallWithDelay(float delay, Action function)
    {
        if (CGame.Instance != null)
            return CGame.Instance.StartCoroutine(CallWithDelayIE(delay, function));
        return null;
    }


    private static IEnumerator CallWithDelayIE(float delay, Action function)
    {
        yield return new WaitForSeconds(delay);
        function();
    }

    /// <summary>
    /// Unlike CallWithDelay, a missing CGame.Instance is logged before the call is dropped.
    /// </summary>
    public static void CallWithOneFrameDelay(Action function)
    {
        if (CGame.Instance == null)
        {
            Logger.Log("AssetUnloadFailed");
            return;
        }
        CGame.Instance.StartCoroutine(CallWithOneFrameDelayIE(function));
    }


    private static IEnumerator CallWithOneFrameDelayIE(Action function)
    {
        // Yielding a value waits until the next frame before calling function.
        yield return 0;
        function();
    }


    #region Int tryparse

    /// <summary>
    /// Static scratch value shared by every call; on bad input the error is logged and 0 is
    /// returned, so a genuine "0" and a parse failure look the same to the caller.
    /// </summary>
    private static int tryParseIntRet = 0;
    public static int Int_TryParse(string parseStr)
    {
        tryParseIntRet = 0;
        if (!Int32.TryParse(parseStr, out tryParseIntRet))
        {
            Debug.LogError("ERROR in balance data");
        }
        return tryParseIntRet;
    }
    #endregion Int tryparse

    #region float tryparse

    private static float tryParseFloatRet = 0;
    public static float Float_TryParse(string parseStr)
    {
        tryParseFloatRet = 0;
        // float.TryParse here follows the current culture, so the decimal separator it accepts
        // depends on the device settings.
        if (!float.TryParse(parseStr, out tryParseFloatRet))
        {
            Debug.LogError("ERROR in balance data");
        }
        return tryParseFloatRet;
    }
    #endregion Float tryparse

    #region string formatting toString
    private static string cashStr;
    /// <summary>
    /// Groups by thousands with commas and pads the inner groups to three digits: 1234567 gives
    /// "1,234,567", 1005 gives "1,005", and int.MaxValue gives "2147,483,647" since there are only
    /// three groups.
    /// </summary>
    public static string FormatCash(this int cash)
    {
        cashStr = string.Empty;
        if (cash >= 1000000)
        {
            cashStr += cash / 1000000 + ",";
        }
        if (cash >= 1000)
        {
            int temp = (cash % 1000000) / 1000;
            if (cash >= 1000000)
            {
                cashStr += IntAddLeadingZero(temp) + ",";
            }
            else
            {
                cashStr += temp + ",";
            }
            temp = cash % 1000;
            cashStr += IntAddLeadingZero(temp);
        }
        else
        {
            cashStr += cash;
        }

        return cashStr;
    }

    public static string FormatFloat(float val)
    {
        // Whole values print with no decimals and others with one, so 3 gives "3" and 3.14 gives
        // "3.1".
        if (val - (int)val == 0)
        {
            return val.ToString("F0");
        }
        return val.ToString("F1");
    }

    public static string FormatDistance(int distance)
    {
        int tmp = distance % 1000;
        // Integer thousands, a comma, then the next two digits truncated: 12345 gives "12,34",
        // 1050 gives "1,05" and 1005 gives "1,00".
        return (distance / 1000) + "," + (tmp < 100 ? "0" : string.Empty) + (tmp / 10);
    }

    public static string IntAddLeadingZero(int c)
    {
        string cashStr = string.Empty;
        if (c < 10)
        {
            cashStr = "00" + c;
        }
        else if (c < 100)
        {
            cashStr = "0" + c;
        }
        else
        {
            cashStr = string.Empty + c;
        }

        return cashStr;
    }

    public static List<int> CreateIntList(int param)
    {
        List<int> res = new List<int>();
        if (param > 0)
        {
            // Steps of one twentieth of param produce about 21 values: param 100 gives 0, 5, ...,
            // 95 and then 100 appended; zero or negative param gives an empty list.
            float step = param / 20f;
            float i = 0;
            while (i < param)
            {
                res.Add((int)i);
                i += step;
            }
            res.Add(param);
        }
        return res;
    }

    #endregion string formatting

    /// <summary>
    /// for bullet time, changes Time.timeScale
    /// </summary>
    public static IEnumerator BulletTime(float scale, float duration)
    {
        // The original fixedDeltaTime is saved so physics steps can be scaled together with
        // timeScale and restored exactly at the end.
        float fdt = Time.fixedDeltaTime;
        while (Time.timeScale > scale)
        {
            // Time.deltaTime is itself scaled, so the ramp slows as timeScale drops; if timeScale
            // already starts at or below scale this loop is skipped.
            Time.timeScale = Mathf.Max(Time.timeScale - Time.deltaTime*5, scale);
            Time.fixedDeltaTime = fdt * Time.timeScale;
            yield return new WaitForEndOfFrame();
        }
        Time.timeScale = scale;
        Time.fixedDeltaTime = fdt * scale;
        // WaitForSeconds counts scaled time, so the hold lasts about duration / scale real
        // seconds, for example 5 seconds for duration 1 at scale 0.2, and never ends at scale 0.
        yield return new WaitForSeconds(duration);
        while (Time.timeScale < 1f)
        {
            Time.timeScale += Time.deltaTime*5;
            Time.fixedDeltaTime = fdt*Time.timeScale;
            yield return new WaitForEndOfFrame();
        }

        Time.timeScale = 1f;
        Time.fixedDeltaTime = fdt;
    }

    public static void SetLayerRecursive(this Transform tr, int layer)
    {
        // Sets the layer on tr and, through recursion, on every descendant.
        tr.gameObject.layer = layer;
        for (int i = 0; i < tr.childCount; i++)
        {
            SetLayerRecursive(tr.GetChild(i), layer);
        }
    }

    public static string GetFormattedPrice(int priceDrop, string formattedPrice)
    {
        // Handles two shapes of store price: symbol then number, and number then symbol; with no
        // digits at all idx is -1 and "-" is returned.
        formattedPrice = formattedPrice.Trim();
        int idx = formattedPrice.IndexOfAny("0123456789".ToCharArray());
        if (idx > 0)
        {
            string symbol = formattedPrice.Substring(0, idx);
            string priceStr = formattedPrice.Substring(idx);
            // Non-breaking and ordinary spaces are stripped and a comma becomes a dot so the
            // invariant-culture parse accepts forms such as "4,99".
            priceStr = priceStr.Replace('\u00A0' + string.Empty, string.Empty);
            priceStr = priceStr.Replace(" ", string.Empty);
            priceStr = priceStr.Replace(',', '.');
            float price = 0;
            if (float.TryParse(priceStr, NumberStyles.Float, CultureInfo.InvariantCulture, out price))
            {
                // Undoes a percentage discount: with priceDrop 50, a "$5" price gives 5 / 0.5 =
                // 10, returned as "$10".
                price /= 1 - priceDrop * 0.01f;
                return symbol + Util.FormatFloat(price);
            }
        }
        else if (idx == 0)
        {
            // Here the number comes first, so everything after the last digit becomes the symbol:
            // "4,99 €" with priceDrop 50 gives "10.0 €".
            int idx2 = formattedPrice.LastIndexOfAny("0123456789".ToCharArray());
            string priceStr = formattedPrice.Substring(0, idx2 + 1);
            string symbol = formattedPrice.Substring(idx2 + 1);
            priceStr = priceStr.Replace(" ", string.Empty);
            priceStr = priceStr.Replace('\u00A0' + string.Empty, string.Empty);
            priceStr = priceStr.Replace(',', '.');
            float price = 0;
            if (float.TryParse(priceStr, NumberStyles.Float, CultureInfo.InvariantCulture, out price))
            {
                price /= 1 - priceDrop * 0.01f;
                return Util.FormatFloat(price) + symbol;
            }
        }

        return "-";
    }

    public static string GetFormattedTime(float timer)
    {
        // Minutes are not capped at 59, so 3725 seconds gives "62:05"; seconds are rounded rather
        // than floored.
        formattedMinutes = Mathf.Floor(timer / 60f);
        formattedSeconds = Mathf.RoundToInt(timer % 60f);
        formattedTimeRet = string.Empty;
        if (formattedMinutes < 10)
        {
            formattedTimeRet += "0" + formattedMinutes;
        }
        else
        {
            formattedTimeRet += formattedMinutes;
        }
        formattedTimeRet += ":";
        if (formattedSeconds < 10)
        {
            formattedTimeRet += "0" + Mathf.RoundToInt(formattedSeconds);
        }
        else
        {
            formattedTimeRet += formattedSeconds;
        }
        return formattedTimeRet;
    }

    /// <summary>
    /// Scratch fields shared by all GetFormattedTime variants; every variant overwrites the ones it
    /// reads before using them.
    /// </summary>
    private static float formattedHours = 0;
    private static float formattedMinutes = 0;
    private static float formattedSeconds = 0;
    private static string formattedTimeRet = string.Empty;

    public static string GetFormattedTime2(float timer)
    {
        // Zero parts are left out: 3725 gives "1h 02m 05s", 60 gives "01m " and 0 gives an empty
        // string.
        formattedHours = Mathf.Floor(timer / 3600f);
        formattedMinutes = Mathf.Floor((timer % 3600f) / 60f);
        formattedSeconds = Mathf.RoundToInt(timer % 60f);
        formattedTimeRet = string.Empty;
        if (formattedHours > 0)
        {
            formattedTimeRet += formattedHours + "h ";
        }
        if (formattedMinutes > 0)
        {
            if (formattedMinutes < 10)
            {
                formattedTimeRet += "0" + formattedMinutes + "m ";
            }
            else
            {
                formattedTimeRet += formattedMinutes + "m ";
            }
        }
        if (formattedSeconds > 0)
        {
            if (formattedSeconds < 10)
            {
                formattedTimeRet += "0" + Mathf.RoundToInt(formattedSeconds) + "s";
            }
            else
            {
                formattedTimeRet += formattedSeconds + "s";
            }
        }
        return formattedTimeRet;
    }

    private static float formattedDays = 0;

    public static string GetFormattedTime3(float timer)
    {
        if (timer < 0)
        {
            // Negative times show as "00:00" rather than negative numbers.
            return "00:00";
        }
        else
        {
            formattedDays = 0;
            formattedTimeRet = string.Empty;

            // The test is strictly greater than one day, so exactly 86400 gives "24:00:00", while
            // 90061 gives "1 day 01:01:01".
            if (timer > 86400f)// 24h
            {
                formattedDays = Mathf.Floor(timer / 86400f);
                timer -= formattedDays * 24 * 3600;
                if (formattedDays > 1)
                {
                    formattedTimeRet += formattedDays + " days ";
                }
                else
                {
                    formattedTimeRet += formattedDays + " day ";
                }
            }

            formattedHours = Mathf.Floor(timer / 3600f);
            formattedMinutes = Mathf.Floor((timer % 3600f) / 60f);
            // Seconds are floored here, unlike the other variants, which round them.
            formattedSeconds = Mathf.Floor(timer % 60f);
            // Hours are shown whenever a day part was written, so "1 day 00:05:00" keeps its hour
            // field.
            if (formattedHours > 0 || formattedDays > 0)
            {
                if (formattedHours >= 10)
                {
                    formattedTimeRet += formattedHours + ":";
                }
                else
                {
                    formattedTimeRet += "0" + formattedHours + ":";
                }
            }
            if (formattedMinutes < 10)
            {
                formattedTimeRet += "0" + formattedMinutes;
            }
            else
            {
                formattedTimeRet += formattedMinutes;
            }
            formattedTimeRet += ":";
            if (formattedSeconds < 10)
            {
                formattedTimeRet += "0" + Mathf.RoundToInt(formattedSeconds);
            }
            else
            {
                formattedTimeRet += formattedSeconds;
            }
            return formattedTimeRet;
        }
    }

    public static string GetFormattedTime4(float timer)
    {
        formattedHours = Mathf.Floor(timer / 3600f);
        formattedMinutes = Mathf.Floor((timer % 3600f) / 60f);
        // At least one minute is always shown and seconds are dropped: 59 gives "1m " and 3900
        // gives "1h 05m ", with minutes padded only when hours are present.
        formattedMinutes = Mathf.Max(formattedMinutes, 1);
        formattedTimeRet = string.Empty;
        if (formattedHours > 0)
        {
            formattedTimeRet += formattedHours + "h ";
        }
        if (formattedMinutes > 0)
        {
            if (formattedMinutes < 10 && formattedHours > 0)
            {
                formattedTimeRet += "0" + formattedMinutes + "m ";
            }
            else
            {
                formattedTimeRet += formattedMinutes + "m ";
            }
        }

        return formattedTimeRet;
    }

    public static string ColorToHexString(Color color)
    {
        // Color32 holds each channel as 0 to 255, and "X2" writes two uppercase hex digits, so red
        // gives "FF0000"; alpha is left out.
        Color32 c = (Color32)color;
        string r = c.r.ToString("X2");
        string g = c.g.ToString("X2");
        string b = c.b.ToString("X2");
        return r + g + b;
    }

    public static T CopyComponent<T>(T original, GameObject destination) where T : Component
    {
        // The component is added with original's runtime type, so a subclass passed as its base
        // type is still copied as that subclass.
        Type type = original.GetType();
        Component copy = destination.AddComponent(type);
        // GetFields with no arguments returns only public fields, so private fields and properties
        // keep the new component's defaults.
        System.Reflection.FieldInfo[] fields = type.GetFields();
        foreach (System.Reflection.FieldInfo field in fields)
        {
            field.SetValue(copy, field.GetValue(original));
        }
        return copy as T;
    }
    /// <summary>
    /// for arcade alert dialog
    /// </summary>
    /// <returns>texture for blurred arcade screen</returns>
    public static Texture2D GetBackgroundBlurRender()
    {
        if (ZZPostEffect.instance == null)
        {
            return null;
        }
        // The capture is taken at half the screen size in each direction.
        int width = Screen.width/2;
        int height = Screen.height/2;

        Camera cam = ZZPostEffect.instance.gameObject.GetComponent<Camera>();
        Texture2D shot = new Texture2D(width, height, TextureFormat.RGB24, false);
        shot.filterMode = FilterMode.Trilinear;
        RenderTexture rt = new RenderTexture(width, height, 24);
        cam.targetTexture = rt;

        // The effect's settings are saved, forced to blur with an overlay for this one Render, and
        // restored right after, so the live view keeps its own settings; they must be set before
        // cam.Render for the capture to include them.
        bool enBlur = ZZPostEffect.instance.Enable_Blur;
        float blurIntensity = ZZPostEffect.instance.Blur_Intensity;
        bool enOverlay = ZZPostEffect.instance.Enable_SimpleOverlay;
        float oli = ZZPostEffect.instance.SimpleOverlay_Intensity;
        float olo  = ZZPostEffect.instance.SimpleOverlay_Opacity;

        ZZPostEffect.instance.Enable_Blur = true;
        ZZPostEffect.instance.Blur_Intensity = 0.004f;
        ZZPostEffect.instance.Enable_SimpleOverlay = true;
        ZZPostEffect.instance.SimpleOverlay_Intensity = 1f;
        ZZPostEffect.instance.SimpleOverlay_Opacity = 0;

        cam.Render();

        ZZPostEffect.instance.Enable_Blur = enBlur;
        ZZPostEffect.instance.Blur_Intensity = blurIntensity;
        ZZPostEffect.instance.Enable_SimpleOverlay = enOverlay;
        ZZPostEffect.instance.SimpleOverlay_Intensity = oli;
        ZZPostEffect.instance.SimpleOverlay_Opacity = olo;

        // ReadPixels reads from the active RenderTexture, so rt must be active first, and Apply
        // uploads the pixels; the camera target and active texture are cleared before rt is
        // destroyed, and the caller owns the returned texture.
        RenderTexture.active = rt;
        shot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        shot.Apply();
        cam.targetTexture = null;
        RenderTexture.active = null;
        GameObject.DestroyImmediate(rt);
        return shot;
    }

    public static Vector2 GetCameraPlaneSize(Camera cam, float distance)
    {
        Vector2 planeSize = new Vector2(0, 0);
        // fieldOfView is the vertical angle in degrees, so 0.6 times tan of half of it is the
        // half-height of the view plane 0.6 units in front of the camera, and the width follows
        // from the aspect ratio.
        planeSize.y = 0.6f * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
        planeSize.x = cam.aspect*planeSize.y;
        return planeSize;
    }

    public static Vector3 GetWorldScale(Transform transform)
    {
        Vector3 worldScale = transform.localScale;
        Transform parent = transform.parent;

        while (parent != null)
        {
            // A componentwise product of local scales up to the root, which treats every level as
            // if it had no rotation.
            worldScale = Vector3.Scale(worldScale, parent.localScale);
            parent = parent.parent;
        }
        return worldScale;
    }

    #endregion
    #endregion FUNCTIONS
}
