/*
 * Shows a tutorial finger hint (swipe, tap, trace or static draw) through one scene instance that
 * is reached by static calls. StartFingerAnim picks a coroutine by AnimType. Each looping
 * coroutine sets fingerAnimating and moves an angle forward by unscaled time, so it ignores
 * Time.timeScale. It maps the cosine and sine of that angle to position or scale and to alpha.
 * Clearing fingerAnimating ends those loops on their next frame. Awake must run before any static
 * call, because it sets the instance and caches the original colours and localized texts.
 */
using System.Collections;
using UnityEngine;

public class rcTutorialFinger : MonoBehaviour
{
	public enum AnimType {
		Swipe = 0,
		SwipeNoPause = 1,
		TapLow = 2,
		TapContine = 3,
		TraceLine = 4,
		StaticDrawFinger = 5,
		StaticSwipeFinger = 6
	}

	public UISprite fingerSprite;
	public UILabel fingerLabel;
	public GameObject fingerStartPos;
	public GameObject fingerEndPos;
	public GameObject fingerStartPos2;
	public GameObject fingerEndPos2;
	public UISprite fingerTapPointerSprite;
	public UISprite fingerTapSprite;
	public UILabel fingerTapLabel;
	public UISprite fingerDrawSprite;
	public UILabel fingerDrawLabel;

	private Color fingerColorOriginal;
	private Color fingerLabelColorOriginal;
	private bool fingerAnimating;

	/// <summary>
	/// FingerSwipeAnim reads this every frame. The default motion runs from fingerStartPos to
	/// fingerEndPos, and Right reverses it to run from end to start.
	/// </summary>
	public static rcMicroGameConfig.TutorialSwipeDirection swipeDirection = rcMicroGameConfig.TutorialSwipeDirection.Right;

	public string fingerSwipeLabelText { get; set; }
	public string fingerSwipeOnceLabelText { get; set; }
	private static rcTutorialFinger instance;

	/// <summary>
	/// This does nothing while an animation is running, so coroutines never stack. loopCount
	/// matters only for the two swipe types. The int.MaxValue default keeps a swipe looping until
	/// StopFingerAnim is called.
	/// </summary>
	public static void StartFingerAnim(AnimType type, int loopCount = int.MaxValue)
	{
		if (!instance.fingerAnimating) {
			instance.StartAnim(type, loopCount);
		}
	}

	/// <summary>
	/// The looping coroutines notice the cleared flag on their next frame and call ResetAnim again
	/// on the way out.
	/// </summary>
	public static void StopFingerAnim()
	{
		instance.ResetAnim();
	}

	private string fingerDrawLabelText;
	private string fingerTapLabelText;
	private string fingerTapContinueLabelText;

	private void Awake()
	{
		instance = this;
		ResetAnim();

		fingerColorOriginal = fingerSprite.color;
		fingerLabelColorOriginal = fingerLabel.color;

		fingerTapLabelText = Localization.Get("INSTRUCTION_RACE_TAP");
		fingerTapContinueLabelText = Localization.Get("BUTTON_CONTINUE");

		fingerSwipeLabelText = Localization.Get("INSTRUCTION_RACE_SWIPE");
		fingerSwipeOnceLabelText = Localization.Get("TUTORIAL_RACE_SLIPSTREAM");

		fingerDrawLabelText = Localization.Get("INSTRUCTION_RACE_DRAW");
	}

	/// <summary>
	/// The tap and swipe sprites are hidden at once. The static draw finger fades out instead,
	/// losing alpha at 2 per second, which takes about 0.5 s.
	/// </summary>
	private void ResetAnim()
	{
		fingerAnimating = false;

		fingerTapSprite.gameObject.SetActive(false);
		fingerSprite.gameObject.SetActive(false);
		fingerStartPos.SetActive(false);
		fingerEndPos.SetActive(false);

		if (fingerDrawSprite.gameObject.activeSelf) {
			StartCoroutine(FadeDownStaticFinger());
		}
	}

	private void StartAnim(AnimType type, int loopCount)
	{

		switch (type) {
		case AnimType.Swipe:
			StartCoroutine(FingerSwipeAnim(loopCount, true));
			break;
		case AnimType.SwipeNoPause:
			StartCoroutine(FingerSwipeAnim(loopCount, false));
			break;
		case AnimType.TapLow:
		case AnimType.TapContine:
			StartCoroutine(instance.FingerTapAnim(type));
			break;
		case AnimType.TraceLine:
			StartCoroutine(FingerTraceAnim());
			break;
		case AnimType.StaticDrawFinger:
			fingerDrawLabel.text = fingerDrawLabelText;
			StartCoroutine(FadeUpStaticFinger());
			break;
		case AnimType.StaticSwipeFinger:
			fingerDrawLabel.text = fingerSwipeOnceLabelText;
			StartCoroutine(FadeUpStaticFinger());
			break;
		default:
			break;
		}

	}

	/// <summary>
	/// The fade-in takes about 0.5 s and stops early if ResetAnim clears the flag. The flag stays
	/// true after the fade, so later StartFingerAnim calls are ignored until StopFingerAnim is
	/// called.
	/// </summary>
	private IEnumerator FadeUpStaticFinger()
	{
		Color fingerColor = fingerColorOriginal;
		Color fingerLabelColor = fingerLabelColorOriginal;
		float alpha = 0;

		fingerDrawSprite.gameObject.SetActive(true);
		fingerDrawLabel.gameObject.SetActive(true);
		fingerAnimating = true;

		while (fingerAnimating && alpha < 1) {
			alpha += Time.unscaledDeltaTime * 2;

			fingerColor.a = alpha;
			fingerLabelColor.a = alpha;

			fingerDrawSprite.color = fingerColor;
			fingerDrawLabel.color = fingerLabelColor;

			yield return null;
		}
	}

	private IEnumerator FadeDownStaticFinger()
	{
		Color fingerColor = fingerColorOriginal;
		Color fingerLabelColor = fingerLabelColorOriginal;
		float alpha = 1;

		// The last step can leave alpha slightly below zero before both objects are deactivated.
		while (alpha > 0) {
			alpha -= Time.unscaledDeltaTime * 2;

			fingerColor.a = alpha;
			fingerLabelColor.a = alpha;

			fingerDrawSprite.color = fingerColor;
			fingerDrawLabel.color = fingerLabelColor;

			yield return null;
		}

		fingerDrawSprite.gameObject.SetActive(false);
		fingerDrawLabel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Each swipe runs angle from 0 to PI at 1.5·PI rad/s, which takes about 0.67 s. A 1 s hidden
	/// wait follows each swipe.
	/// </summary>
	private IEnumerator FingerSwipeAnim(int loopCount, bool doInitialPause)
	{
		fingerLabel.text = fingerSwipeOnceLabelText;

		Color fingerColor = fingerColorOriginal;
		Color fingerLabelColor = fingerLabelColorOriginal;
		fingerSprite.gameObject.SetActive(true);
		fingerAnimating = true;

		float swipeSpeed = 1.5f;
		bool newLoop = true;
		float angle = 0;
		while (fingerAnimating && loopCount > 0) {
			float lerp = ( Mathf.Cos(angle) + 1) * 0.5f;
			// The sine term times 3 stays clamped to 1 until sin drops below 1/3, so the finger
			// fades only near the end of the stroke. At angle 0.9·PI, sin is about 0.309, which
			// gives alpha ≈ 0.93.
			float alpha = Mathf.Clamp01(Mathf.Sin(angle) * 3);

			if (swipeDirection == rcMicroGameConfig.TutorialSwipeDirection.Right)
				lerp = 1 - lerp;

			fingerSprite.gameObject.transform.position = Vector3.Lerp(fingerEndPos.transform.position,
				fingerStartPos.transform.position, lerp);

			// The first half of the stroke is forced fully opaque.
			if (angle <= Mathf.PI / 2)
				alpha = 1;

			fingerColor.a = alpha;
			fingerLabelColor.a = alpha;
			fingerSprite.color = fingerColor;
			fingerLabel.color = fingerLabelColor;

			// At angle 0 a new stroke holds the finger visible at its starting point for 1 s
			// before it moves.
			if (newLoop && doInitialPause) {
				yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(1));
			}

			angle += Time.unscaledDeltaTime * Mathf.PI * swipeSpeed;
			// Once a stroke wraps, loopCount drops by one and the finger is hidden through a 1 s
			// wait. When loopCount reaches 0 the loop exits and ResetAnim runs.
			if (angle > Mathf.PI) {
				angle = 0;
				loopCount--;
				newLoop = true;
				alpha = 0;

				fingerColor.a = alpha;
				fingerLabelColor.a = alpha;
				fingerSprite.color = fingerColor;
				fingerLabel.color = fingerLabelColor;

				yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(1));
			} else {
				newLoop = false;
			}

			yield return null;
		}

		ResetAnim();
	}

	/// <summary>
	/// The pointer pulses from 0.8 to 1.1 scale once per second, because angle advances at PI
	/// rad/s. Alpha is sin·2, so it is full only between PI/6 and 5PI/6. This loops until the
	/// animation is stopped.
	/// </summary>
	private IEnumerator FingerTapAnim(AnimType type)
	{
		Color fingerColor = fingerColorOriginal;
		Color fingerLabelColor = fingerLabelColorOriginal;
		Vector3 startScale = Vector3.one * 0.8f;
		Vector3 endScale = Vector3.one * 1.1f;

		if (type == AnimType.TapLow) {
			fingerTapLabel.text = fingerTapLabelText;
		} else {
			fingerTapLabel.text = fingerTapContinueLabelText;
		}
		fingerTapSprite.gameObject.SetActive(true);
		fingerAnimating = true;

		float angle = 0;
		while (fingerAnimating) {
			float lerp = (Mathf.Cos(angle) + 1) * 0.5f;
			float alpha = Mathf.Clamp01(Mathf.Sin(angle) * 2);

			fingerTapPointerSprite.gameObject.transform.localScale = Vector3.Lerp(endScale,
				startScale, lerp);

			fingerColor.a = alpha;
			fingerLabelColor.a = alpha;
			fingerSprite.color = fingerColor;
			fingerTapPointerSprite.color = fingerColor;
			fingerLabel.color = fingerLabelColor;

			angle += Time.unscaledDeltaTime * Mathf.PI;
			if (angle > Mathf.PI)
				angle = 0;

			yield return null;
		}
		ResetAnim();
	}

	/// <summary>
	/// Here x eases with cosine while y moves linearly between fingerStartPos2 and fingerEndPos2,
	/// which traces a curved path. One pass takes about 1.67 s.
	/// </summary>
	private IEnumerator FingerTraceAnim()
	{
		fingerLabel.text = fingerDrawLabelText;

		Color fingerColor = fingerColorOriginal;
		Color fingerLabelColor = fingerLabelColorOriginal;
		fingerSprite.gameObject.SetActive(true);
		fingerAnimating = true;

		float angle = 0;
		while (fingerAnimating) {
			// At angle PI/4, x is about 0.146 of the way along while y is 0.25. At PI/2 both are
			// halfway.
			float lerp = 1 - ( Mathf.Cos(angle) + 1) * 0.5f;
			float lerpLinear = angle / Mathf.PI;
			float alpha = Mathf.Clamp01(Mathf.Sin(angle) * 3);

			float x = Mathf.Lerp(fingerStartPos2.transform.position.x, fingerEndPos2.transform.position.x, lerp);
			float y = Mathf.Lerp(fingerStartPos2.transform.position.y, fingerEndPos2.transform.position.y, lerpLinear);
			// z is forced to 0 whatever the markers' depth.
			fingerSprite.gameObject.transform.position = new Vector3(x, y, 0);

			fingerColor.a = alpha;
			fingerLabelColor.a = alpha;
			fingerSprite.color = fingerColor;
			fingerLabel.color = fingerLabelColor;

			angle += Time.unscaledDeltaTime * Mathf.PI * 0.6f;
			if (angle > Mathf.PI) {
				angle = 0;
			}

			yield return null;
		}

		ResetAnim();
	}
}
