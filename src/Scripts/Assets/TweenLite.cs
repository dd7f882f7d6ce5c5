/*
 * Runs time-based tweens of a float or a Vector2, plus delayed callbacks, from one static list. A
 * TweenLiteDesc holds one tween's range, timing, ease and callbacks. StartTween arms a desc and
 * sets isToggle. The static Update must be called repeatedly, and on each call it steps every
 * armed desc in the list through UpdateTween. UpdateTween turns elapsed time into a 0..1 fraction,
 * eases it into a value, and reports that value and its change since the last step. At the end it
 * calls StopTween, which clears isToggle and fires one completion callback, and Update then drops
 * the desc from the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TweenLite
{
	/// <summary>
	/// Shared by every tween: GetUnlessDesc adds to it and Update removes entries that are no
	/// longer running. A desc created with new and started with StartTween is not in it, so Update
	/// never steps it.
	/// </summary>
	public static List<TweenLiteDesc> updatingList = new List<TweenLiteDesc> ();

	public static void Update()
	{
		// Walks backwards so RemoveAt only shifts entries already visited; a forward loop would
		// skip the element after each removal.
		for(int i = updatingList.Count - 1; i >= 0; i--)
		{
			UpdateTween (updatingList [i]);
			// Checked after the step because UpdateTween may have just finished the tween; a desc
			// stopped earlier through StopTween is dropped here too.
			if (!updatingList [i].isToggle) {
				updatingList [i] = null;
				updatingList.RemoveAt (i);
			}
		}
	}

	/// <summary>
	/// Runs function once after delay seconds by arming a desc with an empty 0 to 0 range.
	/// StartTween must come before SetOnComplete because StartTween clears all completion
	/// callbacks. The three-argument StartTween keeps the desc's existing easeType and
	/// useEstimatedTime, so a reused desc times by whichever clock it already had.
	/// </summary>
	public static TweenLiteDesc StartDelayCall(float delay, Action function)
	{
		TweenLiteDesc tweenDesc = GetUnlessDesc ();
		tweenDesc.StartTween (0f, 0f, delay);
		tweenDesc.SetOnComplete (function);
		return tweenDesc;
	}

	/// <summary>
	/// Same as the overload above, except that function receives param when the delay ends.
	/// </summary>
	public static TweenLiteDesc StartDelayCall(float delay, Action<object> function, object param)
	{
		TweenLiteDesc tweenDesc = GetUnlessDesc ();
		tweenDesc.StartTween (0f, 0f, delay);
		tweenDesc.SetOnComplete (function, param);
		return tweenDesc;
	}

	/// <summary>
	/// Returns the first desc in the list that is not running, else appends a new one. Update
	/// normally removes inactive descs, so reuse only happens for descs stopped since the last
	/// Update. A reused desc still holds its old update callbacks, which StartTween does not reset.
	/// </summary>
	static TweenLiteDesc GetUnlessDesc()
	{
		for (int i = 0; i < updatingList.Count; i++) {
			if (!updatingList [i].isToggle) {
				return updatingList [i];
			}
		}
		TweenLiteDesc tweenDesc = new TweenLiteDesc ();
		updatingList.Add (tweenDesc);
		return tweenDesc;
	}

	/// <summary>
	/// Ends a tween at once. Clearing isToggle first makes UpdateTween ignore it and lets Update or
	/// GetUnlessDesc recycle it. Only one completion callback fires, and onComplete wins over
	/// onCompleteObject. Calling this directly reports no final value.
	/// </summary>
	public static void StopTween(TweenLiteDesc tween)
	{
		tween.isToggle = false;
		if (tween.onComplete != null) {
			tween.onComplete();
		} else if(tween.onCompleteObject != null) {
			tween.onCompleteObject(tween.onCompleteParam);
		}
	}

	/// <summary>
	/// Advances one desc by the time elapsed since startTime and does nothing when isToggle is
	/// false.
	/// </summary>
	public static void UpdateTween(TweenLiteDesc tween)
	{
		if (tween.isToggle) {
			bool isComplete = false;
			// Completion needs elapsed time strictly greater than duration, on the same clock as
			// startTime. That clock is real time when useEstimatedTime is set, otherwise
			// Time.time, which follows Time.timeScale. A step taken in the same frame as
			// StartTween has zero elapsed time and never completes.
			if ((tween.useEstimatedTime && Time.realtimeSinceStartup - tween.startTime > tween.duration) || (!tween.useEstimatedTime && Time.time - tween.startTime > tween.duration)) {
				isComplete = true;
			}
			float deltaTime =  tween.useEstimatedTime ? Time.realtimeSinceStartup - tween.startTime : Time.time - tween.startTime;
			// Fraction of the run, capped at 1. For example, startTime 10, duration 2 and
			// Time.time 11 give 1 / 2 = 0.5; at 12.5 the result is 1.25, capped to 1. With
			// duration 0 the division yields infinity or NaN, and Mathf.Min returns 1 for both.
			float percentage = Mathf.Min(deltaTime / tween.duration, 1);
			// Only one of value and v2 is computed. The other stays zero and is still passed to
			// its callbacks if they are set.
			float value = 0;
			Vector2 v2 = Vector2.zero;
			// At or past the end, the exact target replaces the ease, so the last reported value
			// is toValue even for eases that overshoot.
			if(percentage >= 1)
			{
				if(tween.isV2Type)
				{
					v2 = tween.toValueV2;
				}else{
					value = tween.toValue;
				}
			}
			else{
				if(tween.isV2Type)
				{
					// Each axis is eased separately with the same fraction. The three Quad eases
					// take the start and the difference, while every other named ease takes the
					// start and the end value.
					switch(tween.easeType){
					case TweenLiteDesc.EaseType.easeOutQuad: v2.x = TweenEaseFunctions.easeOutQuadOpt (tween.fromeValueV2.x, tween.diffValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeOutQuadOpt (tween.fromeValueV2.y, tween.diffValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeInQuad: v2.x = TweenEaseFunctions.easeInQuadOpt (tween.fromeValueV2.x, tween.diffValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeInQuadOpt (tween.fromeValueV2.y, tween.diffValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeInOutQuad: v2.x = TweenEaseFunctions.easeInOutQuadOpt (tween.fromeValueV2.x, tween.diffValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeInOutQuadOpt (tween.fromeValueV2.y, tween.diffValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeInCubic: v2.x = TweenEaseFunctions.easeInCubic (tween.fromeValueV2.x, tween.toValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeInCubic (tween.fromeValueV2.y, tween.toValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeOutCubic: v2.x = TweenEaseFunctions.easeOutCubic (tween.fromeValueV2.x, tween.toValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeOutCubic (tween.fromeValueV2.y, tween.toValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeInOutCubic: v2.x = TweenEaseFunctions.easeInOutCubic (tween.fromeValueV2.x, tween.toValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeInOutCubic (tween.fromeValueV2.y, tween.toValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeInQuart: v2.x = TweenEaseFunctions.easeInQuart (tween.fromeValueV2.x, tween.toValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeInQuart (tween.fromeValueV2.y, tween.toValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeOutQuart: v2.x = TweenEaseFunctions.easeOutQuart (tween.fromeValueV2.x, tween.toValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeOutQuart (tween.fromeValueV2.y, tween.toValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeInOutQuart: v2.x = TweenEaseFunctions.easeInOutQuart (tween.fromeValueV2.x, tween.toValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeInOutQuart (tween.fromeValueV2.y, tween.toValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeInQuint: v2.x = TweenEaseFunctions.easeInQuint (tween.fromeValueV2.x, tween.toValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeInQuint (tween.fromeValueV2.y, tween.toValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeOutQuint: v2.x = TweenEaseFunctions.easeOutQuint (tween.fromeValueV2.x, tween.toValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeOutQuint (tween.fromeValueV2.y, tween.toValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeInOutQuint: v2.x = TweenEaseFunctions.easeInOutQuint (tween.fromeValueV2.x, tween.toValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeInOutQuint (tween.fromeValueV2.y, tween.toValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeInSine: v2.x = TweenEaseFunctions.easeInSine (tween.fromeValueV2.x, tween.toValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeInSine (tween.fromeValueV2.y, tween.toValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeOutSine: v2.x = TweenEaseFunctions.easeOutSine (tween.fromeValueV2.x, tween.toValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeOutSine (tween.fromeValueV2.y, tween.toValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeInOutSine: v2.x = TweenEaseFunctions.easeInOutSine (tween.fromeValueV2.x, tween.toValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeInOutSine (tween.fromeValueV2.y, tween.toValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeInExpo: v2.x = TweenEaseFunctions.easeInExpo (tween.fromeValueV2.x, tween.toValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeInExpo (tween.fromeValueV2.y, tween.toValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeOutExpo: v2.x = TweenEaseFunctions.easeOutExpo (tween.fromeValueV2.x, tween.toValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeOutExpo (tween.fromeValueV2.y, tween.toValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeInOutExpo: v2.x = TweenEaseFunctions.easeInOutExpo (tween.fromeValueV2.x, tween.toValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeInOutExpo (tween.fromeValueV2.y, tween.toValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeInCirc: v2.x = TweenEaseFunctions.easeInCirc (tween.fromeValueV2.x, tween.toValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeInCirc (tween.fromeValueV2.y, tween.toValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeOutCirc: v2.x = TweenEaseFunctions.easeOutCirc (tween.fromeValueV2.x, tween.toValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeOutCirc (tween.fromeValueV2.y, tween.toValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeInOutCirc: v2.x = TweenEaseFunctions.easeInOutCirc (tween.fromeValueV2.x, tween.toValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeInOutCirc (tween.fromeValueV2.y, tween.toValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeInBounce: v2.x = TweenEaseFunctions.easeInBounce (tween.fromeValueV2.x, tween.toValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeInBounce (tween.fromeValueV2.y, tween.toValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeOutBounce: v2.x = TweenEaseFunctions.easeOutBounce (tween.fromeValueV2.x, tween.toValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeOutBounce (tween.fromeValueV2.y, tween.toValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeInOutBounce: v2.x = TweenEaseFunctions.easeInOutBounce (tween.fromeValueV2.x, tween.toValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeInOutBounce (tween.fromeValueV2.y, tween.toValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeInBack: v2.x = TweenEaseFunctions.easeInBack (tween.fromeValueV2.x, tween.toValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeInBack (tween.fromeValueV2.y, tween.toValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeOutBack: v2.x = TweenEaseFunctions.easeOutBack (tween.fromeValueV2.x, tween.toValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeOutBack (tween.fromeValueV2.y, tween.toValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeInOutBack: v2.x = TweenEaseFunctions.easeInOutBack (tween.fromeValueV2.x, tween.toValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeInOutBack (tween.fromeValueV2.y, tween.toValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeInElastic: v2.x = TweenEaseFunctions.easeInElastic (tween.fromeValueV2.x, tween.toValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeInElastic (tween.fromeValueV2.y, tween.toValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeOutElastic: v2.x = TweenEaseFunctions.easeOutElastic (tween.fromeValueV2.x, tween.toValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeOutElastic (tween.fromeValueV2.y, tween.toValueV2.y, percentage);break;
					case TweenLiteDesc.EaseType.easeInOutElastic: v2.x = TweenEaseFunctions.easeInOutElastic (tween.fromeValueV2.x, tween.toValueV2.x, percentage); 
						v2.y = TweenEaseFunctions.easeInOutElastic (tween.fromeValueV2.y, tween.toValueV2.y, percentage);break;
					// linear, spring, punch and any other ease without its own case interpolate
					// linearly as start + difference * fraction. For example, (0,0) to (4,2) at
					// 0.5 gives (2,1).
					default:
						v2.x = tween.fromeValueV2.x + tween.diffValueV2.x * percentage;
						v2.y = tween.fromeValueV2.y + tween.diffValueV2.y * percentage;break;
					}
				}else{
					// Same ease dispatch for a float tween; linear from 0 to 10 at fraction 0.5
					// gives 0 + 10 * 0.5 = 5.
					switch (tween.easeType) {
					case TweenLiteDesc.EaseType.easeOutQuad: value = TweenEaseFunctions.easeOutQuadOpt (tween.fromValue, tween.diffValue, percentage); break;
					case TweenLiteDesc.EaseType.easeInQuad: value = TweenEaseFunctions.easeInQuadOpt (tween.fromValue, tween.diffValue, percentage); break;
					case TweenLiteDesc.EaseType.easeInOutQuad: value = TweenEaseFunctions.easeInOutQuadOpt (tween.fromValue, tween.diffValue, percentage); break;
					case TweenLiteDesc.EaseType.easeInCubic: value = TweenEaseFunctions.easeInCubic (tween.fromValue, tween.toValue, percentage); break;
					case TweenLiteDesc.EaseType.easeOutCubic: value = TweenEaseFunctions.easeOutCubic (tween.fromValue, tween.toValue, percentage); break;
					case TweenLiteDesc.EaseType.easeInOutCubic: value = TweenEaseFunctions.easeInOutCubic (tween.fromValue, tween.toValue, percentage); break;
					case TweenLiteDesc.EaseType.easeInQuart: value = TweenEaseFunctions.easeInQuart (tween.fromValue, tween.toValue, percentage); break;
					case TweenLiteDesc.EaseType.easeOutQuart: value = TweenEaseFunctions.easeOutQuart (tween.fromValue, tween.toValue, percentage); break;
					case TweenLiteDesc.EaseType.easeInOutQuart: value = TweenEaseFunctions.easeInOutQuart (tween.fromValue, tween.toValue, percentage); break;
					case TweenLiteDesc.EaseType.easeInQuint: value = TweenEaseFunctions.easeInQuint (tween.fromValue, tween.toValue, percentage); break;
					case TweenLiteDesc.EaseType.easeOutQuint: value = TweenEaseFunctions.easeOutQuint (tween.fromValue, tween.toValue, percentage); break;
					case TweenLiteDesc.EaseType.easeInOutQuint: value = TweenEaseFunctions.easeInOutQuint (tween.fromValue, tween.toValue, percentage); break;
					case TweenLiteDesc.EaseType.easeInSine: value = TweenEaseFunctions.easeInSine (tween.fromValue, tween.toValue, percentage); break;
					case TweenLiteDesc.EaseType.easeOutSine: value = TweenEaseFunctions.easeOutSine(tween.fromValue, tween.toValue, percentage); break;
					case TweenLiteDesc.EaseType.easeInOutSine: value = TweenEaseFunctions.easeInOutSine (tween.fromValue, tween.toValue, percentage); break;
					case TweenLiteDesc.EaseType.easeInExpo: value = TweenEaseFunctions.easeInExpo (tween.fromValue, tween.toValue, percentage); break;
					case TweenLiteDesc.EaseType.easeOutExpo: value = TweenEaseFunctions.easeOutExpo (tween.fromValue, tween.toValue, percentage); break;
					case TweenLiteDesc.EaseType.easeInOutExpo: value = TweenEaseFunctions.easeInOutExpo (tween.fromValue, tween.toValue, percentage); break;
					case TweenLiteDesc.EaseType.easeInCirc: value = TweenEaseFunctions.easeInCirc (tween.fromValue, tween.toValue, percentage); break;
					case TweenLiteDesc.EaseType.easeOutCirc: value = TweenEaseFunctions.easeOutCirc (tween.fromValue, tween.toValue, percentage); break;
					case TweenLiteDesc.EaseType.easeInOutCirc: value = TweenEaseFunctions.easeInOutCirc (tween.fromValue, tween.toValue, percentage); break;
					case TweenLiteDesc.EaseType.easeInBounce: value = TweenEaseFunctions.easeInBounce(tween.fromValue, tween.toValue, percentage); break;
					case TweenLiteDesc.EaseType.easeOutBounce: value = TweenEaseFunctions.easeOutBounce(tween.fromValue, tween.toValue, percentage); break;
					case TweenLiteDesc.EaseType.easeInOutBounce: value = TweenEaseFunctions.easeInOutBounce(tween.fromValue, tween.toValue, percentage); break;
					case TweenLiteDesc.EaseType.easeInBack: value = TweenEaseFunctions.easeInBack(tween.fromValue, tween.toValue, percentage); break;
					case TweenLiteDesc.EaseType.easeOutBack: value = TweenEaseFunctions.easeOutBack(tween.fromValue, tween.toValue, percentage); break;
					case TweenLiteDesc.EaseType.easeInOutBack: value = TweenEaseFunctions.easeInOutBack(tween.fromValue, tween.toValue, percentage); break;
					case TweenLiteDesc.EaseType.easeInElastic: value = TweenEaseFunctions.easeInElastic(tween.fromValue, tween.toValue, percentage); break;
					case TweenLiteDesc.EaseType.easeOutElastic: value = TweenEaseFunctions.easeOutElastic(tween.fromValue, tween.toValue, percentage); break;
					case TweenLiteDesc.EaseType.easeInOutElastic: value = TweenEaseFunctions.easeInOutElastic(tween.fromValue, tween.toValue, percentage); break;
					default:value = tween.fromValue + tween.diffValue * percentage; break;
					}
				}

			}
			// The delta is taken against the value stored at the end of the previous step, which
			// starts as fromValue. A linear tween from 0 to 10 stepped at fractions 0.3 and 0.5
			// reports deltas of 3, then 2.
			if(tween.onUpdateDelta != null)
			{
				tween.onUpdateDelta(value - tween.lastValue);
			}

			if(tween.onUpdateValue != null)
			{
				tween.onUpdateValue(value);
			}

			// Vector2 delta, built the same way from lastValueV2.
			if(tween.onUpdateDeltaV2 != null)
			{
				tween.onUpdateDeltaV2(v2 - tween.lastValueV2);
			}

			if(tween.onUpdateValueV2 != null)
			{
				tween.onUpdateValueV2(v2);
			}

			// Runs after the update callbacks, so listeners see the final value before the
			// completion callback fires.
			if (isComplete) {
				StopTween (tween);
			}
			// Stored after the callbacks so that the next step's delta is measured from this
			// step's value.
			tween.lastValue = value;
			tween.lastValueV2 = v2;
		}
	}
}

[Serializable]
public class TweenLiteDesc
{
	/// <summary>
	/// Only eases with a case in UpdateTween's switches get their own curve; linear, spring and
	/// punch take the linear path there.
	/// </summary>
	public enum EaseType{
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInCubic,
		easeOutCubic,
		easeInOutCubic,
		easeInQuart,
		easeOutQuart,
		easeInOutQuart,
		easeInQuint,
		easeOutQuint,
		easeInOutQuint,
		easeInSine,
		easeOutSine,
		easeInOutSine,
		easeInExpo,
		easeOutExpo,
		easeInOutExpo,
		easeInCirc,
		easeOutCirc,
		easeInOutCirc,
		linear,
		spring,
		easeInBounce,
		easeOutBounce,
		easeInOutBounce,
		easeInBack,
		easeOutBack,
		easeInOutBack,
		easeInElastic,
		easeOutElastic,
		easeInOutElastic,
		punch
	}

	/// <summary>
	/// True while the tween runs. StopTween clears it, and Update then removes the desc from
	/// updatingList.
	/// </summary>
	public bool isToggle;
	public float duration;
	/// <summary>
	/// Seconds on the clock that useEstimatedTime selects: Time.realtimeSinceStartup when true,
	/// Time.time when false.
	/// </summary>
	public float startTime;
	public bool useEstimatedTime;
	public float fromValue;
	public float toValue;
	/// <summary>
	/// toValue - fromValue, set by StartTween and read by the Quad eases and the linear path.
	/// </summary>
	public float diffValue;
	/// <summary>
	/// Value reported on the previous step; onUpdateDelta is measured from it.
	/// </summary>
	public float lastValue;

	public bool isV2Type;
	/// <summary>
	/// Vector2 counterparts of the float fields, used only when isV2Type is true.
	/// </summary>
	public Vector2 fromeValueV2;
	public Vector2 toValueV2;
	public Vector2 diffValueV2;
	public Vector2 lastValueV2;

	public System.Action<float> onUpdateDelta;
	public System.Action<float> onUpdateValue;

	public System.Action<Vector2> onUpdateDeltaV2;
	public System.Action<Vector2> onUpdateValueV2;

	/// <summary>
	/// StopTween calls onComplete if it is set, otherwise onCompleteObject with onCompleteParam.
	/// StartTween clears all three.
	/// </summary>
	public System.Action onComplete;
	public System.Action<object> onCompleteObject;
	public object onCompleteParam;
	/// <summary>
	/// Default ease, which the three-argument StartTween passes back in.
	/// </summary>
	public EaseType easeType = EaseType.linear;

	/// <summary>
	/// Restarts the tween with the desc's current easeType and useEstimatedTime.
	/// </summary>
	public void StartTween(float fromValue, float toValue, float duration)
	{
		StartTween(fromValue, toValue, duration, easeType, useEstimatedTime);
	}

	/// <summary>
	/// Arms a float tween starting now. Setting lastValue to fromValue makes the first delta
	/// relative to the start. Completion callbacks are cleared, so set them after this call; update
	/// callbacks are left as they are. The desc is stepped only if it is in updatingList.
	/// </summary>
	public void StartTween(float fromValue, float toValue, float duration, EaseType easeType, bool useEstimatedTime)
	{
		isV2Type = false;
		this.fromValue = fromValue;
		this.toValue = toValue;
		diffValue = toValue - fromValue;
		lastValue = fromValue;
		this.duration = duration;
		this.easeType = easeType;
		startTime = useEstimatedTime ? Time.realtimeSinceStartup : Time.time;
		this.useEstimatedTime = useEstimatedTime;
		onComplete = null;
		onCompleteObject = null;
		onCompleteParam = null;
		isToggle = true;
	}

	/// <summary>
	/// Vector2 version. Setting isV2Type makes UpdateTween fill v2 and leave the float value at
	/// zero.
	/// </summary>
	public void StartTween(Vector2 fromValue, Vector2 toValue, float duration, EaseType easeType, bool useEstimatedTime)
	{
		isV2Type = true;
		fromeValueV2 = fromValue;
		toValueV2 = toValue;
		diffValueV2 = toValue - fromValue;
		lastValueV2 = fromValue;
		this.duration = duration;
		this.easeType = easeType;
		startTime = useEstimatedTime ? Time.realtimeSinceStartup : Time.time;
		this.useEstimatedTime = useEstimatedTime;
		onComplete = null;
		onCompleteObject = null;
		onCompleteParam = null;
		isToggle = true;
	}

	public void SetOnComplete(Action function)
	{
		onComplete = function;
	}

	/// <summary>
	/// The completion callback is later called with a null argument.
	/// </summary>
	public void SetOnComplete(Action<object> function)
	{
		SetOnComplete (function, null);
	}

	public void SetOnComplete(Action<object> function, object param)
	{
		onCompleteObject = function;
		onCompleteParam = param;
	}

	/// <summary>
	/// Set this before StartTween. startTime is read once from the chosen clock, but UpdateTween
	/// reads this flag on every step, so changing it during a run mixes the two clocks.
	/// </summary>
	public void SetUseEstimatedTime(bool value)
	{
		useEstimatedTime = value;
	}
}
