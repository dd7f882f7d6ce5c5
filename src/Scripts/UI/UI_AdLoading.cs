/*
 * Acts as a ten-second timeout. After Init_ADLoading sets the owner, Update counts down and
 * reports an unfinished ad to the owner if it is a single item or a chest; delay then stays
 * negative, so the report is sent once per Init.
 */
using UnityEngine;

public class UI_AdLoading : MonoBehaviour 
{
    private ActiveObject_Base owner;
    private float delay = 10;

    public void Init_ADLoading(ActiveObject_Base activeObj)
    {
		delay = 10;
		owner = activeObj;
    }
    void Update()
    {
		if(delay >= 0)
		{
			delay -= Time.deltaTime;
			
			if (delay <= 0 && owner != null)
			{
				if (owner is ActiveObject_SingleItem)
				{
					owner.GetComponent<ActiveObject_SingleItem>().OnVundleAdFinished(false);
				}
				
				if (owner is ActiveObject_Chest)
				{
					owner.GetComponent<ActiveObject_Chest>().OnVundleAdFinished(false);
				}
			}
		}
    }
}
