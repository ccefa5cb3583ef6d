/*
 * Lays out and animates 2D GUI elements built from TextMesh labels and GameObjects. SetText
 * applies the font and material returned by Localization, writes the text and, when a GUI_TextMesh
 * sits on the same object, reflows it through FitToSize and refreshes its outlines and shadow.
 * FitToSize and TextSize both measure text by assigning strings to the label and reading its
 * renderer bounds, so measuring rewrites label.text. FitToSize keeps its working strings in static
 * fields that every call shares. The GUIAnimation coroutines advance with unscaled real time and
 * start their nested steps through CGame.Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public static class TextExtensions
{
	/// <summary>
	/// Renderer of the label being fitted; FitToSize reads its bounds after each text change to
	/// measure the current layout.
	/// </summary>
	static Renderer tsRenderer;

	/// <summary>
	/// Global switch read by TextSize.GetTextWidth to log the stripped string it is about to
	/// measure.
	/// </summary>
	public static bool needLog = false;
	/// <summary>
	/// Applies font, material and text; fit and the size limits only matter when a GUI_TextMesh is
	/// attached, and that component's font overrides the font argument. centered is applied before
	/// the early return, so it takes effect even when the text is unchanged.
	/// </summary>
	public static void SetText(this TextMesh label, string text, eFont font = eFont.Font1, bool fit = true, bool checkFont = true, bool centered = false)
	{
		if (centered) {
			label.anchor = TextAnchor.MiddleCenter;
			label.alignment = TextAlignment.Center;
		}
		// In play mode an unchanged string skips font, fitting and outline work; outside play mode
		// nothing returns early, so font and layout are reapplied on every call.
		if (Application.isPlaying) {
			if (label.text == text)
				return;
		}
		// Stored in the shared static field rather than a local, so it is overwritten by every
		// SetText call on any label.
		textMesh = label.GetComponent<GUI_TextMesh>();
		if (textMesh != null) {
			font = textMesh.font;
		}
		if (checkFont && label.font != Localization.GetFont(font)) {
			label.font = Localization.GetFont(font);
		}
		// Compares against sharedMaterial because reading renderer.material would create a
		// per-renderer copy just for the check.
		if (checkFont && label.GetComponent<MeshRenderer>().sharedMaterial != Localization.GetMaterial(font)) {
			label.GetComponent<MeshRenderer>().material = Localization.GetMaterial(font);
		}

		// The text must be written before fitting, because FitToSize starts from label.text.
		label.text = text;
		if (textMesh != null) {
			if (fit)
				label.FitToSize(textMesh.maxCharacterSize, textMesh.width, textMesh.height);

			// Outlines and shadow are refreshed after fitting, so they see the final text and
			// character size.
			textMesh.UpdateOutlines();
			textMesh.UpdateShadow();
		}
	}

	/// <summary>
	/// Only text and font are passed on; maxSize, width and height are not used here, so fitting
	/// depends on the attached GUI_TextMesh values.
	/// </summary>
	public static void SetText(this TextMesh label, string text, float maxSize, float width, float height, eFont font)
	{
		label.SetText(text, font);
	}


	/// <summary>
	/// Scratch state for SetText and FitToSize; being static, it is shared by every label and
	/// overwritten by each call.
	/// </summary>
	static GUI_TextMesh textMesh = null;
	static char[] delimiterChars = { ' ', '\t' };
	static string[] words = null;
	static string tempStr = string.Empty;
	static string labelText = string.Empty;
	static bool ok = true;
	static int len = 0;
	static string originalText = null;
	/// <summary>
	/// Starts at maxSize and wraps words greedily; when a single word is wider than width or the
	/// wrapped block is taller than height, it lowers characterSize by 0.5 and redoes the whole
	/// layout. Example: maxSize 5 with text too tall at 5 and 4.5 but fitting at 4 finishes after
	/// three passes at size 4.
	/// </summary>
	public static void FitToSize(this TextMesh label, float maxSize, float width, float height)
	{
		originalText = label.text;
		label.characterSize = maxSize;

		// Splits on spaces and tabs only, so existing newlines stay inside words and runs of
		// separators produce empty words.
		words = originalText.Split(delimiterChars);
		tempStr = string.Empty;

		ok = true;
		len = words.Length;

		tsRenderer = label.GetComponent<Renderer>();

		// Each pass rebuilds labelText from scratch at the current character size.
		while (true) {
			tempStr = string.Empty;
			labelText = string.Empty;
			ok = true;
			for (int i = 0; i < len; i++) {
				tempStr = string.Empty + labelText;

				if (i > 0)
					labelText = tempStr + " " + words[i];
				else
					labelText = tempStr + words[i];
				label.text = labelText;
				// On width overflow, the new word moves to a new line if earlier text exists; if
				// it is the first word, it alone is too wide, so the size shrinks instead.
				if (tsRenderer.bounds.size.x > width) {
					if (tempStr != string.Empty) {
						labelText = tempStr + "\n" + words[i];
						label.text = labelText;
					}
					else {
						label.characterSize -= 0.5f;
						// Pushing i past the end stops the for loop so the outer loop retries at
						// the smaller size.
						i = words.Length;
						ok = false;
					}
					if (ok) {
						// After wrapping, the extra line may make the block too tall, which also
						// forces a smaller size.
						if (tsRenderer.bounds.size.y > height) {
							label.characterSize -= 0.5f;
							i = words.Length;
							ok = false;
						}
					}
				}
				// Height is checked after every word, so a block that grows too tall shrinks even
				// without any width overflow.
				if (ok) {
					if (tsRenderer.bounds.size.y > height) {
						label.characterSize -= 0.5f;
						i = words.Length;
						ok = false;
					}
				}
			}
			// Ends when a pass fits, or once the size has dropped below 1; then the size is
			// clamped to 1 and the text is re-laid with width wrapping only, so it may exceed
			// height. Example: maxSize 1.2 fails once, drops to 0.7, and is clamped back to 1.
			if (ok || label.characterSize < 1) {
				if (label.characterSize < 1) {
					label.characterSize = 1;
					// Lay out every word at size 1, wrapping on width only.
					labelText = words[0];
					label.text = labelText;
					for (int i = 1; i < len; i++) {
						tempStr = labelText;
						labelText = tempStr + " " + words[i];
						label.text = labelText;
						if (tsRenderer.bounds.size.x > width && tempStr != string.Empty) {
							labelText = tempStr + "\n" + words[i];
							label.text = labelText;
						}
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Removes 3- or 6-digit hex codes with their '#', the color tag markers and every square
	/// bracket, then trims. Example: "[#ff0000]Hi" loses "#ff0000" and then both brackets, leaving
	/// "Hi".
	/// </summary>
	static string RemoveColor(string s)
	{
		s = Regex.Replace(s, @"#([a-fA-F0-9]{6}|[a-fA-F0-9]{3})", string.Empty);
		s = s.Replace("<color=", string.Empty);
		s = s.Replace("</color>", string.Empty);
		s = s.Replace("[", string.Empty);
		s = s.Replace("]", string.Empty);
		s = s.Trim();

		return s;
	}

}

/// <summary>
/// Estimates the rendered width of text on one TextMesh by summing per-character widths, measuring
/// each new character once by rendering it alone and caching the result.
/// </summary>
public class TextSize
{
	/// <summary>
	/// Maps each char to its measured width as a boxed float, cast back on read.
	/// </summary>
	Hashtable dict;
	TextMesh textMesh;
	Renderer renderer;

	public TextSize(TextMesh tm)
	{
		textMesh = tm;
		renderer = tm.GetComponent<Renderer>();
		dict = new Hashtable();
		getSpace();
	}

	/// <summary>
	/// The space width is derived rather than measured alone: width of "a a" minus twice the width
	/// of "a". Example: "a" 10 and "a a" 26 give a space of 6. The label's own text is put back at
	/// the end.
	/// </summary>
	void getSpace()
	{
		string temp = textMesh.text;
		textMesh.text = "a";
		float w1 = renderer.bounds.size.x;
		textMesh.text = "a a";
		float w2 = renderer.bounds.size.x - 2 * w1;
		// Runs only from the constructor on an empty table, so these Adds never meet an existing
		// key.
		dict.Add(' ', w2);
		dict.Add('a', w1);
		textMesh.text = temp;
	}
	/// <summary>
	/// Scratch values reused by every GetTextWidth call on this instance.
	/// </summary>
	float w = 0.0f;
	float maxW = 0.0f;
	int charListLength = 0;

	/// <summary>
	/// Returns the widest line of s: strips color tag markers and brackets like RemoveColor but
	/// keeps hex codes, then sums cached widths per line. Unknown characters are measured by
	/// briefly setting the label's text, which is restored before returning. Summing single glyphs
	/// only approximates the real layout.
	/// </summary>
	public float GetTextWidth(string s)
	{
		s = s.Replace("<color=", string.Empty);
		s = s.Replace("</color>", string.Empty);
		s = s.Replace("[", string.Empty);
		s = s.Replace("]", string.Empty);
		s = s.Trim();
		if (TextExtensions.needLog)
			Logger.Log("__s = " + s);

		char[] charList = s.ToCharArray();

		w = 0.0f;
		maxW = 0.0f;
		char c;
		string temp = textMesh.text;
		charListLength = charList.Length;
		for (int i = 0; i < charListLength; ++i) {
			c = charList[i];

			// A newline closes the current line and starts a new sum. Example: "ab\nabc" with each
			// letter 10 wide returns 30.
			if (c == '\n') {
				if (w > maxW)
					maxW = w;
				w = 0.0f;
			}
			if (c != '\n') {
				if (dict.ContainsKey(c)) {
					w += (float)dict[c];
				}
				else {
					textMesh.text = string.Empty + c;
					float tmp = renderer.bounds.size.x;
					dict.Add(c, tmp);
					w += tmp;
				}
			}
		}
		if (w > maxW)
			maxW = w;

		textMesh.text = temp;

		return maxW;
	}

	/// <summary>
	/// Re-measures the current text on every read; nothing is cached per string.
	/// </summary>
	public float width {
		get {
			return GetTextWidth(textMesh.text);
		}
	}

	/// <summary>
	/// Height of the whole rendered block, read directly from the renderer bounds.
	/// </summary>
	public float height {
		get {
			return renderer.bounds.size.y;
		}
	}
}

/// <summary>
/// Each coroutine adds real elapsed seconds times speed to t, so it keeps running while
/// Time.timeScale is zero and lasts about 1/speed seconds.
/// </summary>
public static class GUIAnimation
{
	public static void PrepareAnimation(this GameObject go)
	{
		go.SetActive(false);
	}

	/// <summary>
	/// Activates the object, drops it from 700 units above its current position to 50 below it in
	/// about 1/4 second, then settles back in about 1/6 second; the resting point is wherever the
	/// object is at the call.
	/// </summary>
	public static IEnumerator PlayShowAnim_TOP(GameObject go)
	{
		go.SetActive(true);
		Vector3 startPosTemp = go.transform.position;
		Vector3 endPosTemp = go.transform.position;

		startPosTemp.y += 700;
		endPosTemp.y -= 50;
		yield return CGame.Instance.StartCoroutine(GUIAnimation.PlayAnim(go, startPosTemp, endPosTemp, 4));
		// The second leg starts where the first ended and returns by the same 50 units.
		startPosTemp.y = endPosTemp.y;
		endPosTemp.y += 50;
		yield return CGame.Instance.StartCoroutine(GUIAnimation.PlayAnim(go, startPosTemp, endPosTemp, 6));
	}

	/// <summary>
	/// Mirror of the top variant: rises from 700 below, overshoots 50 above, then settles.
	/// </summary>
	public static IEnumerator PlayShowAnim_BOTTOM(this GameObject go)
	{
		go.SetActive(true);
		Vector3 startPosTemp = go.transform.position;
		Vector3 endPosTemp = go.transform.position;

		startPosTemp.y -= 700;
		endPosTemp.y += 50;
		yield return CGame.Instance.StartCoroutine(GUIAnimation.PlayAnim(go, startPosTemp, endPosTemp, 4));
		startPosTemp.y = endPosTemp.y;
		endPosTemp.y -= 50;
		yield return CGame.Instance.StartCoroutine(GUIAnimation.PlayAnim(go, startPosTemp, endPosTemp, 6));
	}

	/// <summary>
	/// Slides in from 1300 units to the left, overshoots 50 to the right, then settles.
	/// </summary>
	public static IEnumerator PlayShowAnim_LEFT(GameObject go)
	{
		go.SetActive(true);
		Vector3 startPosTemp = go.transform.position;
		Vector3 endPosTemp = go.transform.position;

		startPosTemp.x -= 1300;
		endPosTemp.x += 50;
		yield return CGame.Instance.StartCoroutine(GUIAnimation.PlayAnim(go, startPosTemp, endPosTemp, 4));
		startPosTemp.x = endPosTemp.x;
		endPosTemp.x -= 50;
		yield return CGame.Instance.StartCoroutine(GUIAnimation.PlayAnim(go, startPosTemp, endPosTemp, 6));
	}

	/// <summary>
	/// The only show variant that checks for a null object before touching it.
	/// </summary>
	public static IEnumerator PlayShowAnim_RIGHT(GameObject go)
	{
		if (go == null)
			yield break;
		go.SetActive(true);
		Vector3 startPosTemp = go.transform.position;
		Vector3 endPosTemp = go.transform.position;

		startPosTemp.x += 1300;
		endPosTemp.x -= 50;
		yield return CGame.Instance.StartCoroutine(GUIAnimation.PlayAnim(go, startPosTemp, endPosTemp, 4));
		startPosTemp.x = endPosTemp.x;
		endPosTemp.x += 50;
		yield return CGame.Instance.StartCoroutine(GUIAnimation.PlayAnim(go, startPosTemp, endPosTemp, 6));
	}

	/// <summary>
	/// Dips 50 units, then rises 1000 above the start; it neither deactivates the object nor
	/// restores its position.
	/// </summary>
	public static IEnumerator PlayHideAnim_TOP(GameObject go)
	{
		Vector3 startPosTemp = go.transform.position;
		Vector3 endPosTemp = go.transform.position;

		endPosTemp.y -= 50;
		yield return CGame.Instance.StartCoroutine(GUIAnimation.PlayAnim(go, startPosTemp, endPosTemp, 5));
		startPosTemp.y = endPosTemp.y;
		endPosTemp.y += 1000;
		yield return CGame.Instance.StartCoroutine(GUIAnimation.PlayAnim(go, startPosTemp, endPosTemp, 3));
	}

	public static IEnumerator PlayHideAnim_BOTTOM(this GameObject go)
	{
		Vector3 startPosTemp = go.transform.position;
		Vector3 endPosTemp = go.transform.position;

		endPosTemp.y += 50;
		yield return CGame.Instance.StartCoroutine(GUIAnimation.PlayAnim(go, startPosTemp, endPosTemp, 5));
		startPosTemp.y = endPosTemp.y;
		endPosTemp.y -= 1000;
		yield return CGame.Instance.StartCoroutine(GUIAnimation.PlayAnim(go, startPosTemp, endPosTemp, 3));
	}

	public static IEnumerator PlayHideAnim_LEFT(GameObject go)
	{
		Vector3 startPosTemp = go.transform.position;
		Vector3 endPosTemp = go.transform.position;

		endPosTemp.x += 50;
		yield return CGame.Instance.StartCoroutine(GUIAnimation.PlayAnim(go, startPosTemp, endPosTemp, 5));
		startPosTemp.x = endPosTemp.x;
		endPosTemp.x -= 1300;
		yield return CGame.Instance.StartCoroutine(GUIAnimation.PlayAnim(go, startPosTemp, endPosTemp, 3));
	}

	public static IEnumerator PlayHideAnim_RIGHT(GameObject go)
	{
		Vector3 startPosTemp = go.transform.position;
		Vector3 endPosTemp = go.transform.position;

		endPosTemp.x -= 50;
		yield return CGame.Instance.StartCoroutine(GUIAnimation.PlayAnim(go, startPosTemp, endPosTemp, 5));
		startPosTemp.x = endPosTemp.x;
		endPosTemp.x += 1300;
		yield return CGame.Instance.StartCoroutine(GUIAnimation.PlayAnim(go, startPosTemp, endPosTemp, 3));
	}

	/// <summary>
	/// Eases out by feeding sqrt(t) to Lerp, so motion is fast at first: at t 0.25 the object is
	/// already halfway. The last frame has t at or above 1, which clamps to exactly endPos; a
	/// destroyed object ends the loop early. space picks world or local position.
	/// </summary>
	public static IEnumerator PlayAnim(GameObject go, Vector3 startPos, Vector3 endPos, float speed, Space space = Space.World)
	{
		float deltaTime = 0;
		float lastTime = Time.realtimeSinceStartup;
		float t = 0;
		while (t < 1 && go != null) {
			deltaTime = Time.realtimeSinceStartup - lastTime;
			lastTime = Time.realtimeSinceStartup;
			t += deltaTime * speed;
			if (space == Space.World) {
				go.transform.position = Vector3.Lerp(startPos, endPos, Mathf.Clamp01(Mathf.Sqrt(t)));
			}
			else {
				go.transform.localPosition = Vector3.Lerp(startPos, endPos, Mathf.Clamp01(Mathf.Sqrt(t)));
			}
			yield return 0;
		}
	}

	/// <summary>
	/// Same sqrt ease-out timing as PlayAnim, applied to local scale.
	/// </summary>
	public static IEnumerator PlayScale(GameObject go, Vector3 startScale, Vector3 endScale, float speed)
	{
		float deltaTime = 0;
		float lastTime = Time.realtimeSinceStartup;
		float t = 0;
		while (t < 1 && go != null) {
			deltaTime = Time.realtimeSinceStartup - lastTime;
			lastTime = Time.realtimeSinceStartup;
			t += deltaTime * speed;
			go.transform.localScale = Vector3.Lerp(startScale, endScale, Mathf.Clamp01(Mathf.Sqrt(t)));
			yield return 0;
		}
	}

	/// <summary>
	/// Same timing as PlayAnim; Quaternion.Lerp blends the rotations and space picks world or local
	/// rotation.
	/// </summary>
	public static IEnumerator PlayRotation(GameObject go, Quaternion startRot, Quaternion endRot, float speed, Space space = Space.World)
	{
		float deltaTime = 0;
		float lastTime = Time.realtimeSinceStartup;
		float t = 0;
		while (t < 1 && go != null) {
			deltaTime = Time.realtimeSinceStartup - lastTime;
			lastTime = Time.realtimeSinceStartup;
			t += deltaTime * speed;
			if (space == Space.World) {
				go.transform.rotation = Quaternion.Lerp(startRot, endRot, Mathf.Clamp01(Mathf.Sqrt(t)));
			}
			else {
				go.transform.localRotation = Quaternion.Lerp(startRot, endRot, Mathf.Clamp01(Mathf.Sqrt(t)));
			}
			yield return 0;
		}
	}

	/// <summary>
	/// Starts from the current world position; t is clamped linearly and the curve comes from
	/// Util.Berp2.
	/// </summary>
	public static IEnumerator PlayPositionBounce(GameObject go, Vector3 endPos, float speed)
	{
		Vector3 startPos = go.transform.position;
		float deltaTime = 0;
		float lastTime = Time.realtimeSinceStartup;
		float t = 0;
		while (t < 1) {
			deltaTime = Time.realtimeSinceStartup - lastTime;
			lastTime = Time.realtimeSinceStartup;
			t += deltaTime * speed;

			go.transform.position = Util.Berp2(startPos, endPos, Mathf.Clamp01(t));
			yield return 0;
		}

	}

	/// <summary>
	/// Counts linearly from numberFrom to number; type 1 formats as cash, 2 as distance, and any
	/// other type leaves the label untouched. Mathf.Lerp clamps t, and SetText returns early while
	/// the formatted string stays the same.
	/// </summary>
	public static IEnumerator PlayNumberCounting(TextMesh label, float number, float speed, int type, float numberFrom = 0)
	{
		float deltaTime = 0;
		float lastTime = Time.realtimeSinceStartup;
		float t = 0;
		float cnt = 0;
		while (t < 1) {
			deltaTime = Time.realtimeSinceStartup - lastTime;
			lastTime = Time.realtimeSinceStartup;
			t += deltaTime * speed;
			cnt = Mathf.Lerp(numberFrom, number, t);
			if (type == 1) {
				label.SetText(Util.FormatCash(Mathf.RoundToInt(cnt)));
			}
			else if (type == 2) {
				label.SetText(Util.FormatDistance(Mathf.RoundToInt(cnt)));
			}
			yield return 0;
		}
		if (type == 1) {
			label.SetText(Util.FormatCash(Mathf.RoundToInt(number)));
		}
		else if (type == 2) {
			label.SetText(Util.FormatDistance(Mathf.RoundToInt(number)));
		}
	}

	/// <summary>
	/// Each frame offsets the object by a random point inside a circle of radius intensity around
	/// its start position, then puts it back exactly there.
	/// </summary>
	public static IEnumerator PlayShake(GameObject go, float speed, float intensity = 10)
	{
		float deltaTime = 0;
		float lastTime = Time.realtimeSinceStartup;
		float t = 0;

		Vector3 pos = go.transform.position;
		while (t < 1) {
			deltaTime = Time.realtimeSinceStartup - lastTime;
			lastTime = Time.realtimeSinceStartup;
			t += deltaTime * speed;

			Vector2 rnd = UnityEngine.Random.insideUnitCircle * intensity;
			go.transform.position = pos + new Vector3(rnd.x, rnd.y, 0);
			yield return 0;
		}

		go.transform.position = pos;
	}

	/// <summary>
	/// Grows local scale linearly to 105% and back, each half taking about 1/speed seconds, and
	/// snaps to the exact scale after each half.
	/// </summary>
	public static IEnumerator PlayPulse(GameObject go, float speed = 1f)
	{
		float deltaTime = 0;
		float lastTime = Time.realtimeSinceStartup;
		float t = 0;

		Vector3 scale1 = go.transform.localScale;
		Vector3 scale2 = go.transform.localScale * 1.05f;
		while (t < 1 && go != null) {
			deltaTime = Time.realtimeSinceStartup - lastTime;
			lastTime = Time.realtimeSinceStartup;
			t += deltaTime * speed;

			go.transform.localScale = Vector3.Lerp(scale1, scale2, t);
			yield return 0;
		}
		if (go != null) {
			go.transform.localScale = scale2;
		}
		deltaTime = 0;
		lastTime = Time.realtimeSinceStartup;
		t = 0;
		while (t < 1 && go != null) {
			deltaTime = Time.realtimeSinceStartup - lastTime;
			lastTime = Time.realtimeSinceStartup;
			t += deltaTime * speed;

			go.transform.localScale = Vector3.Lerp(scale2, scale1, t);
			yield return 0;
		}
		if (go != null) {
			go.transform.localScale = scale1;
		}
	}
}
