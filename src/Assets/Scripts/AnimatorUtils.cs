/*
 * Each enable restarts startAnim from time zero on the first Animator found here or in its
 * children.
 */
using UnityEngine;

/// <summary>
/// 动画工具
/// </summary>
public class AnimatorUtils : MonoBehaviour 
{
	public string startAnim;//每次激活后都有的默认动画

	void OnEnable ()
	{
		if (GetComponentInChildren<Animator>() && !string.IsNullOrEmpty(startAnim))
		{
			GetComponentInChildren<Animator>().Play(startAnim, 0, 0f);
		}
	}
}
