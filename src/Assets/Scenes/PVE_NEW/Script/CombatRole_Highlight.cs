/*
 * Flashes or pulses a tint over a Spine skeleton by animating the "_TintColor" property on every
 * material of its renderer, driven by coroutines. Only one effect runs at a time: the tween field
 * holds the running coroutine, and starting a new effect stops the old one first. While a blink
 * runs, isBlink makes highlight and reset requests do nothing. Both effects advance by
 * TimeManager.deltaTime and end by setting the tint to black and clearing tween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;

public class CombatRole_Highlight : MonoBehaviour {
	private SkeletonAnimation aniController;

	private IEnumerator tween;

	void Awake(){
		aniController = GetComponent<SkeletonAnimation>();
	}

	private bool isBlink = false;
	public void DoHightlight(Color c)
	{
		// A blink owns the tint until it ends, so a highlight request during a blink is dropped
		// rather than queued.
		if (!isBlink) {
			if (tween != null) {
				StopCoroutine (tween);
			}
			tween = StartHightlight (c);
			StartCoroutine (tween);
		}
	}

	public void ResetHighlight()
	{
		// Skipped during a blink so that a reset cannot cut a running pulse short.
		if (!isBlink) {
			Renderer r = aniController.GetComponent<Renderer> ();
			for (int i = 0; i < r.materials.Length; i++) {
				r.materials [i].SetColor ("_TintColor", Color.black);
			}
		}
	}

	IEnumerator StartHightlight(Color c)
	{
		// The flash lasts 0.1 s and fades linearly from c to zero. For example, at life 0.05 the
		// factor per is 0.5, so c (1, 0.4, 0) becomes (0.5, 0.2, 0).
		float life = 0.1f;
		float totalLife = life;

		Renderer rend = aniController.GetComponent<Renderer>();

		Color startColor = c;
		while (life > 0) {
			float per = life / totalLife;
			Color curColor = startColor * (per);

			// Scaling the colour also scales its alpha, so alpha is put back to 1 and only RGB
			// fades.
			curColor.a = 1;

			for (int i = 0; i < rend.materials.Length; i++) {
				rend.materials [i].SetColor ("_TintColor", curColor);
			}

			life -= TimeManager.deltaTime;
			yield return null;
		}

		for (int i = 0; i < rend.materials.Length; i++) {
			rend.materials [i].SetColor ("_TintColor", Color.black);
		}

		// Clearing tween means a later call does not try to stop a coroutine that has already
		// finished.
		tween = null;
	}

	public void DoBlink(Color c, float duration, int count)
	{
		if (tween != null) {
			StopCoroutine (tween);
		}
		tween = StartBlink (c, duration, count);
		StartCoroutine (tween);

		// This is set after the coroutine starts. StartBlink sets it false again only once every
		// pulse has run.
		isBlink = true;
	}

	IEnumerator StartBlink(Color c, float duration, int count)
	{
		// Each pulse gets duration/count seconds, split evenly between fading in and fading out.
		// For example, duration 1 with count 2 gives 0.25 s in and 0.25 s out per pulse.
		float fadeInTime = duration / count * 0.5f;
		float fadeOutTime = fadeInTime;

		float curFadeInTime = 0;
		float curFadeOutTime = 0;
		int curIdx = 0;

		Renderer rend = aniController.GetComponent<Renderer>();

		while (curIdx < count) {
			if (curFadeInTime < fadeInTime) {
				Color curColor = c * (curFadeInTime / fadeInTime);
				for (int i = 0; i < rend.materials.Length; i++) {
					rend.materials [i].SetColor ("_TintColor", curColor);
				}

				curFadeInTime += TimeManager.deltaTime;
			} else if (curFadeOutTime < fadeOutTime) {
				Color curColor = c * (1 - curFadeOutTime / fadeOutTime);
				for (int i = 0; i < rend.materials.Length; i++) {
					rend.materials [i].SetColor ("_TintColor", curColor);
				}

				curFadeOutTime += TimeManager.deltaTime;
			} else {
				// Once both phases of a pulse are done, one frame is spent resetting the timers
				// before the next pulse begins.
				curIdx += 1;
				curFadeInTime = 0;
				curFadeOutTime = 0;
			}

			yield return null;
		}

		for (int i = 0; i < rend.materials.Length; i++) {
			rend.materials [i].SetColor ("_TintColor", Color.black);
		}

		tween = null;

		isBlink = false;
	}
}
