/*
 * Animates one pooled debris piece that flies off, bounces and fades. The parent transform slides
 * across the ground while the child carries a fake height on its local y plus a spin.
 * StartDisappearDelay then fades the sprite and returns the object to ObjectPool.
 */
using UnityEngine;
using System.Collections;

public class MovingBrokenObj : MonoBehaviour 
{
	public Transform childObject;
	public Sprite 	specialSprite;

	public Sprite[] randomSprites;

	bool	isMoving;
	float curYSpeed;
	Vector2 moveDir;
	float spinSpeed;
    
    public void OnEnable()
    {
        // Each enable relaunches the piece with horizontal speed 5 to 10, start height 1 and
        // upward speed 1 to 3.
        StartMove(new Vector2(Random.Range(5f, 10f), Random.Range(-0.5f, 0.5f)), 1f, Random.Range(1f, 3f));
    }

	public void Update()
	{
		if (isMoving) 
		{
			curYSpeed += -19.8f * TimeManager.deltaTime;

			Vector3 posi = childObject.localPosition;
			posi.y += (curYSpeed * TimeManager.deltaTime);

			// check hit the ground
			if (posi.y <= 0) 
			{
				posi.y = 0;
				// A hit at speed -3 rebounds at 1.5, then about 0.75, then 0.375, which is below
				// 0.5 and stops the motion.
				curYSpeed = - curYSpeed / 2;
				moveDir = moveDir * 0.75f;

				if (curYSpeed < 0.5f)
				{
					isMoving = false;
					StartCoroutine(StartDisappearDelay());
				}

			}

			childObject.localPosition = posi;

		}

		// Checked again so a piece that stopped on this frame's bounce neither slides nor spins
		// that frame.
		if (isMoving) 
		{
			transform.position += new Vector3(moveDir.x, moveDir.y, 0) * TimeManager.deltaTime;
			childObject.localEulerAngles = new Vector3(0, 0, childObject.localEulerAngles.z + spinSpeed * TimeManager.deltaTime);
		}
	}

	public void StartMove(Vector2 mDir, float startY, float startYSpeed)
	{
		curYSpeed = startYSpeed;
		moveDir = mDir;

		childObject.localPosition = new Vector3(0, startY, 0);
		childObject.GetComponent<SpriteRenderer>().sprite = randomSprites[Random.Range(0, randomSprites.Length)];
        // Resets the alpha a previous fade left at 0, since the pooled object is reused.
        childObject.GetComponent<SpriteRenderer>().color = Color.white;
		childObject.localEulerAngles = new Vector3(0, 0, Random.Range(0, 360));
		spinSpeed = Random.Range(-10, 10);

		isMoving = true;
	}

	public void UpdateSpecialSprite()
	{
		childObject.GetComponent<SpriteRenderer>().sprite = specialSprite;
	}

	IEnumerator StartDisappearDelay()
	{
		yield return new WaitForSeconds(1);

        // start dispear
        SpriteRenderer rend = childObject.GetComponent<SpriteRenderer>();

        if (rend != null)
        {
            Color c = rend.color;
            
            // Alpha drops by the frame time each frame, so full alpha fades out in about one
            // second.
            while (c.a > 0)
            {
                c.a -= TimeManager.deltaTime;

                rend.color = c;

                yield return null;
            }

            c.a = 0;
            rend.color = c;
        }

        Dispose();
	}

	public void Dispose()
	{
		ObjectPool.instance.RecycleObject(transform);
	}
}
