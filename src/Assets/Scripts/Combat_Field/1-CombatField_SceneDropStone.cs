/*
 * Runs a repeating two-phase timer that drops enemy projectiles around the main player. State 0
 * counts down a random wait; when it runs out, a howl sound plays, the camera shakes, and state 1
 * starts a fixed one-second countdown. When that ends, a random number of projectiles is spawned,
 * and ResetDelay returns to state 0 with a new random wait. Within one burst, the projectiles
 * after the first are spawned by coroutines, 0.2 s apart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dest.Math;

public class CombatField_SceneDropStone : MonoBehaviour 
{
	public Vector2 randomDelayRange;

	/// <summary>
	/// Read through the integer Random.Range, so y is exclusive: a range of (1, 4) gives 1 to 3
	/// stones, and a result of 0 or less skips the drop but still restarts the wait.
	/// </summary>
	public Vec2 randomCountRange;

	public int projId;
	public int damage;

	private float curDelay;

	private int state;

	void Start()
	{
		this.ResetDelay();
	}

	void Update()
	{
		if( this.state == 0 )
		{
			if( this.curDelay >= 0 )
			{
				this.curDelay -= TimeManager.deltaTime;
				if( this.curDelay < 0 )
				{
					this.state = 1;
					this.curDelay = 1.0f;

					SoundCue.PlayPrefabAndDestroy( "SFX/SFX_Cave_Howl" );
					CameraManager.instance.effectControl.StartCameraShake( 0.3f, 0.3f, 0.75f );
				}
			}
		}
		else if( this.state == 1 )
		{
			if( this.curDelay >= 0 )
			{
				this.curDelay -= TimeManager.deltaTime;
				if( this.curDelay < 0 )
				{
					int amount = UnityEngine.Random.Range( this.randomCountRange.x, this.randomCountRange.y );
					if( amount > 0 )
					{
						float delayStep = 0.2f;
						float delay = 0.0f;

						Vector3 startPos = CombatFieldInfo.instance.mainPlayer.position;
						for( int i=0; i<amount; i++ )
						{
							// Stone i waits i * 0.2 s: three stones get delays of 0, 0.2 and 0.4
							// s, so only the first spawns in this frame.
							delay = i * delayStep;

							StaticData_ProjectileItem projData = StaticDataManager.projectileLib.GetProjectileById( this.projId );
							if( projData != null )
							{
								Vector3 spawnPos = startPos;

								if( delay > 0 )
								{
									StartCoroutine( this.SpawnProjectileDelay( projData, spawnPos, delay ) );
								}
								else
								{
									this.SelfSpawnProjectile( projData, spawnPos );
								}

								// Each following stone starts from a random point near the
								// previous one, so the burst spreads out as a chain from the
								// player's position at the moment of the drop.
								startPos = CombatFieldUtils.GetARandomPosAtPos( startPos, 5.0f, 3.0f, true );
							}
						}
					}

					this.ResetDelay();
				}
			}
		}
	}

	void ResetDelay()
	{
		this.state = 0;
		this.curDelay = UnityEngine.Random.Range( this.randomDelayRange.x, this.randomDelayRange.y );
	}

	IEnumerator SpawnProjectileDelay( StaticData_ProjectileItem projData, Vector3 startPos, float delay )
	{
		yield return new WaitForSeconds( delay );

		this.SelfSpawnProjectile( projData, startPos );
	}

	void SelfSpawnProjectile( StaticData_ProjectileItem projData, Vector3 startPos )
	{
		Vector3 delta = new Vector3( projData.targetOffset.x, projData.targetOffset.y, 0.0f );
		delta.x += UnityEngine.Random.Range( -projData.targetOffsetRand.x, projData.targetOffsetRand.x );
		delta.y += UnityEngine.Random.Range( -projData.targetOffsetRand.y, projData.targetOffsetRand.y );

		Vector3 endPos = startPos + delta;
		CombatFieldUtils.SpawnProjectile( projData, EnumDefine.ENUM_TeamType.E_Enemy, 0, 30.0f, damage, false, false, startPos, endPos, projData.height, projData.duration, 1.0f, string.Empty );
	}
}
