/*
 * Empty MonoBehaviour with only an explicit no-argument constructor, holding no state or
 * behaviour.
 */
using UnityEngine;

public class BaseProjectilAnimationListener : MonoBehaviour
{
	public BaseProjectilAnimationListener()
	{
	}
}
