/*
 * Animates a Text's outline and shadow effects. Every 5–10 seconds each effect picks a random
 * offset within ±100 and a random RGB color, then moves toward them linearly. Its alpha fades from
 * 0.5 to 0 and back over each interval. Both halves run the same logic on separate state, driven
 * by TimeManager.deltaTime.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Effect_Text_Outline_Shadow : MonoBehaviour 
{
    public Shadow otLine;
    public Shadow shadow;


    /// <summary>
    /// life starts at 0, so the first Update drops it below zero and picks a first target at once.
    /// </summary>
    Vector2 targetOutline = Vector2.zero;
    float life;
    float startLife;
    Color targetOutlineColor;
    Vector2 outlineLerpSpeed;
    Vector3 targetOutlineColorSpeed;

    Vector2 targetShadow = Vector2.zero;
    float shadowlife;
    float shadowstartLife;
    Color targetShadowColor;
    Vector2 shadowLerpSpeed;
    Vector3 targetShadowColorSpeed;

    void Update()
    {
        //OtLine
        Vector2 curOutLine = otLine.effectDistance;

        if (life >= 0)
        {
            life -= TimeManager.deltaTime;
            if (life <= 0)
            {
                targetOutline = new Vector2(UnityEngine.Random.Range(-100f, 100f), UnityEngine.Random.Range(-100f, 100f));
                targetOutlineColor = new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f));
                life = UnityEngine.Random.Range(5f, 10f);
                startLife = life;
                // Speed is distance divided by the interval, so the offset reaches the target as
                // life runs out: going from (0,0) to (40,-20) over 8 s moves (5,-2.5) per second.
                outlineLerpSpeed = (targetOutline - curOutLine) / life;
                // Color speed is computed per RGB channel in the same way, starting from the
                // current color.
                targetOutlineColorSpeed = new Vector3(targetOutlineColor.r - otLine.effectColor.r, targetOutlineColor.g -otLine.effectColor.g , targetOutlineColor.b - otLine.effectColor.b) / life;
            }
        }

        curOutLine = curOutLine + (outlineLerpSpeed * TimeManager.deltaTime);
        otLine.effectDistance = curOutLine;

        otLine.effectColor = new Color(
            otLine.effectColor.r + targetOutlineColorSpeed.x * TimeManager.deltaTime,
            otLine.effectColor.g + targetOutlineColorSpeed.y * TimeManager.deltaTime,
            otLine.effectColor.b + targetOutlineColorSpeed.z * TimeManager.deltaTime);

        // Alpha is 0.5 at the start and end of an interval and 0 at its midpoint: with startLife
        // 8, life 8 gives |8-4|/4*0.5 = 0.5 and life 4 gives 0.
        otLine.effectColor = new Color(otLine.effectColor.r, otLine.effectColor.g, otLine.effectColor.b,
            Mathf.Abs(life - startLife / 2f) / (startLife/2f) * 0.5f);





        //Shadow
        Vector2 curShadow = shadow.effectDistance;
      
        if (shadowlife >= 0)
        {
            shadowlife -= TimeManager.deltaTime;
            if (shadowlife <= 0)
            {
                targetShadow = new Vector2(UnityEngine.Random.Range(-100f, 100f), UnityEngine.Random.Range(-100f, 100f));
                targetShadowColor = new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f));
                shadowlife = UnityEngine.Random.Range(5f, 10f);
                shadowstartLife = shadowlife;
                // Same per-second scheme as the outline, running on the shadow's own timer.
                shadowLerpSpeed = (targetShadow - curShadow) / shadowlife;
                targetShadowColorSpeed = new Vector3(targetShadowColor.r - shadow.effectColor.r, targetShadowColor.g - shadow.effectColor.g, targetShadowColor.b - shadow.effectColor.b) / shadowlife;
            }
        }

        curShadow = curShadow + (shadowLerpSpeed * TimeManager.deltaTime);
        shadow.effectDistance = curShadow;

        shadow.effectColor = new Color(
           shadow.effectColor.r + targetShadowColorSpeed.x * TimeManager.deltaTime,
           shadow.effectColor.g + targetShadowColorSpeed.y * TimeManager.deltaTime,
           shadow.effectColor.b + targetShadowColorSpeed.z * TimeManager.deltaTime);
        shadow.effectColor = new Color(shadow.effectColor.r, shadow.effectColor.g, shadow.effectColor.b,
            Mathf.Abs(shadowlife - shadowstartLife / 2f)/(shadowstartLife / 2f) * 0.5f);
    }
}
