/*
 * Holds the walkable layout of a combat field zone and answers movement queries against it. Rects
 * in the zone lists and Box2 areas in the area lists mark where a position may be. Blockers,
 * active objects and roles are read live from CombatFieldInfo.instance.curZone as obstacles.
 * IsActiveAtPos classifies one point, while GetActivePos turns a role's proposed step into a
 * target. It clips the step against each obstacle with the two static RecalculateDir overloads in
 * a fixed order, and falls back to the role's current position when the result lands in no allowed
 * region. Both queries rebuild obstacle boxes before testing and prune null entries from the
 * shared active object list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Dest.Math;
using EnumDefine;

/// <summary>
/// Combat field zone info
/// </summary>
[Serializable]
public class CombatField_ZoneData
{
    public List<CombatField_ZoneAreaItem> activeAreaList;				// Active area list
	public List<CombatField_ZoneAreaItem> unactiveAreaList;				// Unactive area list
	public List<CombatField_ZoneAreaItem> leaveactiveAreaList;			// Leave active area
	public List<CombatField_ZoneItem> activeZoneList;					// Active zone list
	/// <summary>
	/// Rects tested first in IsActiveAtPos, so a point inside one reports 0 even if it also lies in
	/// an active zone; GetActivePos pushes a step out of them with GetPosOutSide.
	/// </summary>
	public List<CombatField_ZoneItem> unactiveZoneList;
	public Rect cameraArea;

	public List<CombatField_ZoneItem_Leave> leaveZoneList;				// Leave zone list

	public CombatField_ZoneData()
	{

	}

    /// <summary>
    /// Check if pos is active
    /// </summary>
    /// <returns>-1 blocked or outside, 0 in unactive zone, 1 active, 2 in leave zone</returns>
    public int IsActiveAtPos(Vector2 pos, bool isIgnoreBlocker = false)
	{
		// check first in blocking
		for (int i = 0; i < unactiveZoneList.Count; i++)
		{
			// Unactive zones take priority over everything: they are checked before blockers and
			// before the active list, so also lying in an active zone does not help.
			if (unactiveZoneList[i].IsInZone(pos))
				return 0;
		}

        // blocker
        if (!isIgnoreBlocker)
        {
            // With isIgnoreBlocker false, three kinds of obstacle are checked in turn: scene
            // blockers, active objects flagged as blockers, and roles flagged as blockers; any box
            // containing pos returns -1.
            for (int i = 0; i < CombatFieldInfo.instance.curZone.blockerList.Count; i++)
            {
                if (CombatFieldInfo.instance.curZone.blockerList[i] == null)
                    continue;

                // The box is rebuilt before each test so a moved blocker is tested where it is
                // now, not where its box was last computed.
                CombatFieldInfo.instance.curZone.blockerList[i].ReCalculateBox();

                if (CombatFieldInfo.instance.curZone.blockerList[i].bodyBox.Contains(pos))
                    return -1;
            }

            // blocker
            for (int i = CombatFieldInfo.instance.curZone.activeObjectList.Count - 1; i >= 0; i--)
            {
                // Walking backwards lets RemoveAt prune null entries, including destroyed Unity
                // objects that compare equal to null, without skipping the element that shifts
                // into the freed slot; this query therefore changes the shared list.
                if (CombatFieldInfo.instance.curZone.activeObjectList[i] == null)
                {
                    CombatFieldInfo.instance.curZone.activeObjectList.RemoveAt(i);
                    continue;
                }

                if (CombatFieldInfo.instance.curZone.activeObjectList[i].modelManager.isBlocker)
                {
                    CombatFieldInfo.instance.curZone.activeObjectList[i].modelManager.RecalculateBodyBox(false, true);

                    if (CombatFieldInfo.instance.curZone.activeObjectList[i].modelManager.bodySize.bodyBox.Contains(pos))
                        return -1;
                }
            }

            // blocker enemy
            for (int i = 0; i < CombatFieldInfo.instance.curZone.allRoleList.Count; i++)
            {
                if (CombatFieldInfo.instance.curZone.allRoleList[i].modelManager.isBlocker)
                {
                    CombatFieldInfo.instance.curZone.allRoleList[i].modelManager.RecalculateBodyBox(false, true, false);

                    if (CombatFieldInfo.instance.curZone.allRoleList[i].modelManager.bodySize.bodyBox.Contains(pos))
                        return -1;
                }
            }
        }

		// then check in activezone
		for (int i = 0; i < activeZoneList.Count; i++)
		{
			// Active zones are checked before leave zones, so a point inside both returns 1, not
			// 2.
			if (activeZoneList[i].IsInZone(pos))
				return 1;
		}

		for (int i = 0; i < leaveZoneList.Count; i++)
		{
			if (leaveZoneList[i].IsInZone(pos))
            {
				return 2;
            }
		}

		// A point in no zone at all gets the same result as a blocked one.
		return -1;
	}

    /// <summary>
    /// Verify the role's dir is active
    /// </summary>
    /// <param name="role">Role</param>
    /// <param name="dir">Dir</param>
    /// <returns></returns>
	public Vector2 GetActivePos(CombatRole role, Vector2 dir)
	{
		// Set once anything clips the step; the unactive-area and unactive-zone stages return
		// early when it is set, while the later stages only carry it along.
		bool isInInactiveArea = false;

		Vector2 temDir = dir;

		if (role.modelManager.isBlocker)
		{
			// The role's own box is refreshed once, then used both as the base of the shifted test
			// box and as the unshifted box passed to RecalculateDir, which measures gaps from it.
			role.modelManager.bodySize.ReCalculateBox();
		}

		// verify dir against the unactive areas
		if (role.modelManager.isBlocker)
		{
			// Blocker roles test their whole body box shifted by the step against each area; other
			// roles test only their position plus the step.
			Box2 temBodyBox = role.modelManager.bodySize.bodyBox;
			temBodyBox.Center += temDir;

			for (int i = 0; i < unactiveAreaList.Count; i++)
			{
                // The overlap test uses the box shifted by the step as it was before this loop,
                // but RecalculateDir gets the current temDir, so each overlapping area can shorten
                // the step further.
                bool isOverlapping = Intersection.TestBox2Box2(ref unactiveAreaList[i].areaBox, ref temBodyBox);
				if (isOverlapping)
				{
                    isInInactiveArea = true;
                    RecalculateDir(ref unactiveAreaList[i].areaBox, ref role.modelManager.bodySize.bodyBox, ref temDir);
				}
			}
		}
		else
		{
            Vector2 testPos1 = new Vector2(role.position.x, role.position.y) + temDir;
			for (int i = 0; i < unactiveAreaList.Count; i++)
			{
				bool isInside = unactiveAreaList[i].areaBox.Contains(testPos1);
				if (isInside)
				{
                    isInInactiveArea = true;
					RecalculateDir(ref unactiveAreaList[i].areaBox, (Vector2)role.position, ref temDir);
				}
			}
		}

		// Hitting an unactive area ends the query: the clipped step is returned without the zone,
		// blocker or active-region checks below.
		if (isInInactiveArea)
		{
			return new Vector2(role.position.x, role.position.y) + temDir;
		}

		// Still the unclipped dir here, since temDir only changes when an area was hit, and that
		// case has already returned.
		Vector2 temPos = new Vector2(role.position.x, role.position.y) + dir;
        
        for (int i = 0; i < unactiveZoneList.Count; i++)
        {
            if (unactiveZoneList[i].IsInZone(temPos))
            {
                isInInactiveArea = true;
                // The target is snapped just outside the zone edge facing the motion; for example,
                // moving right into a zone starting at x = 10 lands at x = 9.99. A later zone in
                // the list can move it again.
                temPos = unactiveZoneList[i].GetPosOutSide(temPos, dir);
            }
        }

        if (isInInactiveArea)
        {
            // Returned directly, skipping obstacle clipping and the final active-region test.
            return temPos;
        }

		// verify dir if it"s near the blocker
		if (role.modelManager.isBlocker)
		{
			Box2 temBodyBox = role.modelManager.bodySize.bodyBox;
			temBodyBox.Center += temDir;

			// Other roles flagged as blockers clip the step; the moving role itself is skipped so
			// its own box never blocks it.
			for (int i = 0; i < CombatFieldInfo.instance.curZone.allRoleList.Count; i++)
			{
				if (CombatFieldInfo.instance.curZone.allRoleList[i] == role)
					continue;

				if (CombatFieldInfo.instance.curZone.allRoleList[i].modelManager.isBlocker)
				{
					CombatFieldInfo.instance.curZone.allRoleList[i].modelManager.RecalculateBodyBox(false, true, false);

                    bool isOverlapping = Intersection.TestBox2Box2(ref CombatFieldInfo.instance.curZone.allRoleList[i].modelManager.bodySize.bodyBox, ref temBodyBox);
					if (isOverlapping)
					{
                        isInInactiveArea = true;
                        RecalculateDir(ref CombatFieldInfo.instance.curZone.allRoleList[i].modelManager.bodySize.bodyBox, ref role.modelManager.bodySize.bodyBox, ref temDir);
					}
				}
			}
		}
		else
		{
            Vector2 testPos2 = new Vector2(role.position.x, role.position.y) + temDir;
			for (int i = 0; i < CombatFieldInfo.instance.curZone.allRoleList.Count; i++)
			{
				if (CombatFieldInfo.instance.curZone.allRoleList[i] == role)
					continue;

				if (CombatFieldInfo.instance.curZone.allRoleList[i].modelManager.isBlocker)
				{
					CombatFieldInfo.instance.curZone.allRoleList[i].modelManager.RecalculateBodyBox(false, true, false);

					bool isInside = CombatFieldInfo.instance.curZone.allRoleList[i].modelManager.bodySize.bodyBox.Contains(testPos2);
					if (isInside)
					{
                        isInInactiveArea = true;
						RecalculateDir(ref CombatFieldInfo.instance.curZone.allRoleList[i].modelManager.bodySize.bodyBox, (Vector2)role.position, ref temDir);
					}
				}
			}
		}


		// verify dir if it"s near the blocker
		if (role.modelManager.isBlocker)
		{
			Box2 temBodyBox = role.modelManager.bodySize.bodyBox;
			temBodyBox.Center += temDir;

			for (int i = 0; i < CombatFieldInfo.instance.curZone.blockerList.Count; i++)
			{
				if (CombatFieldInfo.instance.curZone.blockerList[i] == null)
					continue;

                // Blockers listed in the role's moveIgnoreList are passed over, so this role can
                // move through them.
                if (role.roleMovement.moveIgnoreList.Contains(CombatFieldInfo.instance.curZone.blockerList[i]))
                    continue;

				CombatFieldInfo.instance.curZone.blockerList[i].ReCalculateBox();

                bool isOverlapping = Intersection.TestBox2Box2(ref CombatFieldInfo.instance.curZone.blockerList[i].bodyBox, ref temBodyBox);
				if (isOverlapping)
				{
                    isInInactiveArea = true;
                    RecalculateDir(ref CombatFieldInfo.instance.curZone.blockerList[i].bodyBox, ref role.modelManager.bodySize.bodyBox, ref temDir);
				}
			}

		}
		else
		{
            Vector2 testPos2 = new Vector2(role.position.x, role.position.y) + temDir;

			for (int i = 0; i < CombatFieldInfo.instance.curZone.blockerList.Count; i++)
			{
				if (CombatFieldInfo.instance.curZone.blockerList[i] == null)
					continue;

                if (role.roleMovement.moveIgnoreList.Contains(CombatFieldInfo.instance.curZone.blockerList[i]))
                    continue;

				CombatFieldInfo.instance.curZone.blockerList[i].ReCalculateBox();

				bool isInside = CombatFieldInfo.instance.curZone.blockerList[i].bodyBox.Contains(testPos2);
				if (isInside)
				{
                    isInInactiveArea = true;
					RecalculateDir(ref CombatFieldInfo.instance.curZone.blockerList[i].bodyBox, (Vector2)role.position, ref temDir);
				}
			}

		}




		// verify dir if it"s near the blocker
		if (role.modelManager.isBlocker)
		{
			Box2 temBodyBox = role.modelManager.bodySize.bodyBox;
			temBodyBox.Center += temDir;
			// Same reverse walk and null pruning as in IsActiveAtPos.
			for (int i = CombatFieldInfo.instance.curZone.activeObjectList.Count - 1; i >= 0; i--)
			{
				if (CombatFieldInfo.instance.curZone.activeObjectList[i] == null)
				{
					CombatFieldInfo.instance.curZone.activeObjectList.RemoveAt(i);
					continue;
				}

					
                if (CombatFieldInfo.instance.curZone.activeObjectList[i].modelManager.isBlocker)
				{
					CombatFieldInfo.instance.curZone.activeObjectList[i].modelManager.RecalculateBodyBox(false, true);

                    bool isOverlapping = Intersection.TestBox2Box2(ref CombatFieldInfo.instance.curZone.activeObjectList[i].modelManager.bodySize.bodyBox, ref temBodyBox);
					if (isOverlapping)
					{
                        isInInactiveArea = true;
                        RecalculateDir(ref CombatFieldInfo.instance.curZone.activeObjectList[i].modelManager.bodySize.bodyBox, ref role.modelManager.bodySize.bodyBox, ref temDir);
					}
				}
			}
		}
		else
		{
            Vector2 testPos2 = new Vector2(role.position.x, role.position.y) + temDir;
			for (int i = CombatFieldInfo.instance.curZone.activeObjectList.Count - 1; i >= 0; i--)
			{
				if (CombatFieldInfo.instance.curZone.activeObjectList[i] == null)
				{
					CombatFieldInfo.instance.curZone.activeObjectList.RemoveAt(i);
					continue;
				}

                if (CombatFieldInfo.instance.curZone.activeObjectList[i].modelManager.isBlocker)
				{
					CombatFieldInfo.instance.curZone.activeObjectList[i].modelManager.RecalculateBodyBox(false, true);

					bool isInside = CombatFieldInfo.instance.curZone.activeObjectList[i].modelManager.bodySize.bodyBox.Contains(testPos2);
					if (isInside)
					{
                        isInInactiveArea = true;
						RecalculateDir(ref CombatFieldInfo.instance.curZone.activeObjectList[i].modelManager.bodySize.bodyBox, (Vector2)role.position, ref temDir);
					}
				}
			}
		}

		// now judge if final temPos is out of the zone anyway. make this decision final
		temPos = new Vector2(role.position.x, role.position.y) + temDir;

		// The final target must lie in an active zone, an active area or a leave zone, checked in
		// that order; any one of them is enough.
		for (int i = 0; i < activeZoneList.Count; i++)
		{
			if (activeZoneList[i].IsInZone(temPos))
				return temPos;
		}

		for (int i = 0; i < activeAreaList.Count; i++)
		{
			bool isInside = activeAreaList[i].areaBox.Contains(temPos);
			if (isInside)
            {
                return temPos;
            }
		}

		// hit the leave zone
		for (int i = 0; i < leaveZoneList.Count; i++)
		{
			if (leaveZoneList[i].IsInZone(temPos))
			{
				return temPos;
			}
		}


		// Otherwise the step is refused entirely and the role stays where it is.
		return (Vector2)role.position;
        
	}

    /// <summary>
    /// Get a pos that is slight outside of the rect
    /// </summary>
    /// <returns>Slight outside pos</returns>
    Vector2 GetPosOusideFromRect(Vector2 pos, Vector2 dir, BodyPart rect)
    {
        Vector2 outPos = pos;

        if (dir.x != 0)
        {
            if (dir.x > 0)
            {
                outPos.x = rect.bodyBox.Center.x - rect.bodyBox.Extents.x - 0.01f;
            }
            else
            {
                outPos.x = rect.bodyBox.Center.x + rect.bodyBox.Extents.x + 0.01f;
            }
        }

        if (dir.y != 0)
        {
            if (dir.y > 0)
            {
                outPos.y = rect.bodyBox.Center.y - rect.bodyBox.Extents.y - 0.01f;
            }
            else
            {
                outPos.y = rect.bodyBox.Center.y + rect.bodyBox.Extents.y + 0.01f;
            }
        }

        // do a check because it may fall into the unactive zone
       
        for (int i = 0; i < unactiveZoneList.Count; i++)
        {
            if (unactiveZoneList[i].IsInZone(outPos))
            {
                return pos;
            }
        }

        // blocker
        for (int i = 0; i < CombatFieldInfo.instance.curZone.blockerList.Count; i++)
        {
            if (CombatFieldInfo.instance.curZone.blockerList[i] != null && CombatFieldInfo.instance.curZone.blockerList[i].bodyBox.Contains(outPos))
            {
                return pos;
            }
        }

        return outPos;
    }

    /// <summary>
    /// Recalculate the dir
    /// </summary>
    /// <param name="areaBox">Area Box</param>
    /// <param name="box">Box</param>
    /// <param name="dir">Dir</param>
    public static void RecalculateDir(ref Box2 areaBox, ref Box2 box, ref Vector2 dir)
    {
        // Shortens dir so box stops short of areaBox. Each axis is tried separately, and if moving
        // by that component overlaps areaBox, the component becomes the gap between the boxes
        // minus a 0.02 margin, clamped at 0 and keeping its sign.
        Box2 temBodyBox = box;

		// Axis order follows the signed components, not their sizes: (3, 1) tests x first, while
		// (-5, 1) tests y first.
		if (dir.x >= dir.y)
        {
			if (dir.x != 0)
			{
				temBodyBox.Center.x += dir.x;
                bool isOverlapping = Intersection.TestBox2Box2(ref areaBox, ref temBodyBox);

				if (isOverlapping)
				{
					// Example: areaBox centre x 10, extent 2; box centre x 4, extent 1; dir.x 5.
					// The gap is 6 - 2 - 1 - 0.02 = 2.98, so dir.x becomes 2.98; a gap below 0.02
					// gives 0.
					dir.x = Mathf.Max(0, Mathf.Abs(areaBox.Center.x - box.Center.x) - areaBox.Extents.x - box.Extents.x - 0.02f) * (dir.x > 0 ? 1 : -1);
				}

			}

			if (dir.y != 0)
			{
				// temBodyBox still carries the x offset added above, which is the x step before
				// any clamp, so the y test is made from that shifted position.
				temBodyBox.Center.y += dir.y;
				bool isOverlapping = Intersection.TestBox2Box2(ref areaBox, ref temBodyBox);

				if (isOverlapping)
                {
					dir.y = Mathf.Max(0, Mathf.Abs(areaBox.Center.y - box.Center.y) - areaBox.Extents.y - box.Extents.y - 0.02f) * (dir.y > 0 ? 1 : -1);
				}

			}
        }
        else
        {
            if (dir.y != 0)
            {
                temBodyBox.Center.y += dir.y;
                bool isOverlapping = Intersection.TestBox2Box2(ref areaBox, ref temBodyBox);

                if (isOverlapping)
                {
					dir.y = Mathf.Max(0, Mathf.Abs(areaBox.Center.y - box.Center.y) - areaBox.Extents.y - box.Extents.y - 0.02f) * (dir.y > 0 ? 1 : -1);
                }
            }

            if (dir.x != 0)
            {
				temBodyBox.Center.x += dir.x;
                bool isOverlapping = Intersection.TestBox2Box2(ref areaBox, ref temBodyBox);

                if (isOverlapping)
                {
					dir.x = Mathf.Max(0, Mathf.Abs(areaBox.Center.x - box.Center.x) - areaBox.Extents.x - box.Extents.x - 0.02f) * (dir.x > 0 ? 1 : -1);
                }
            }
        }
    }

    /// <summary>
    /// Recalculate the dir
    /// </summary>
    /// <param name="areaBox">Area Box</param>
    /// <param name="pos">Pos</param>
    /// <param name="dir">Dir</param>
    public static void RecalculateDir(ref Box2 areaBox, Vector2 pos, ref Vector2 dir)
    {
        // Point form of the overload above: pos is moved by each component in turn. If the moved
        // point falls inside areaBox, that component is cut to the distance from pos to the near
        // edge minus 0.001, keeping its sign.
        Vector2 testPos = pos;

        // Uses a strict >, so equal components test y first, unlike the box overload.
        if (dir.x > dir.y)
        {
            if (dir.x != 0)
            {
                testPos.x += dir.x;
                bool isInside = areaBox.Contains(testPos);

                if (isInside)
                {
				    // Example: areaBox centre x 10, extent 2; pos.x 5; dir.x 6 puts the test point
				    // at 11, which is inside, so dir.x becomes 5 - 2 - 0.001 = 2.999, stopping
				    // just before x = 8.
				    dir.x = (Mathf.Abs(areaBox.Center.x - pos.x) - areaBox.Extents.x - 0.001f) * (dir.x > 0 ? 1 : -1);
                }

            }

            if (dir.y != 0)
            {
                testPos.y += dir.y;
                bool isInside = areaBox.Contains(testPos);

                if (isInside)
                {
					dir.y = (Mathf.Abs(areaBox.Center.y - pos.y) - areaBox.Extents.y - 0.001f) * (dir.y > 0 ? 1 : -1);
                }
            }
        }
        else
        {
            if (dir.y != 0)
            {
                testPos.y += dir.y;
                bool isInside = areaBox.Contains(testPos);

                if (isInside)
                {
					dir.y = (Mathf.Abs(areaBox.Center.y - pos.y) - areaBox.Extents.y - 0.001f) * (dir.y > 0 ? 1 : -1);
                }
            }

            if (dir.x != 0)
            {
                testPos.x += dir.x;
                bool isInside = areaBox.Contains(testPos);

                if (isInside)
                {
					dir.x = (Mathf.Abs(areaBox.Center.x - pos.x) - areaBox.Extents.x - 0.001f) * (dir.x > 0 ? 1 : -1);
                }
            }
        }
    }
}

/// <summary>
/// Combaf field zone
/// </summary>
[Serializable]
public class CombatField_ZoneItem
{
	public Rect activeZone;						// Active Zone
	
	public CombatField_ZoneItem()
	{

	}

	/// <summary>
	/// Unity's Rect.Contains includes the min edges and excludes the max edges.
	/// </summary>
	public bool IsInZone(Vector2 pos)
	{
		return activeZone.Contains(pos);
	}

    /// <summary>
    /// Find a pos outside zone
    /// </summary>
    /// <returns>Pos</returns>
    public Vector2 GetPosOutSide(Vector2 pos, Vector2 dir)
    {
        // Each axis with a nonzero dir is snapped 0.01 outside the zone edge on the approach side,
        // and a zero axis keeps pos's value; for example, zone x 0 to 10, pos (4, 5), dir (1, 0)
        // gives (-0.01, 5).
        Vector2 outPos = pos;

        if (dir.x != 0)
        {
            if (dir.x > 0)
            {
                outPos.x = activeZone.xMin - 0.01f;
            }
            else
            {
                outPos.x = activeZone.xMax + 0.01f;
            }
        }

        if (dir.y != 0)
        {
            if (dir.y > 0)
            {
                outPos.y = activeZone.yMin - 0.01f;
            }
            else
            {
                outPos.y = activeZone.yMax + 0.01f;
            }
        }
  
        return outPos;
    }
}

/// <summary>
/// Leave Zone Data
/// </summary>
[Serializable]
public class CombatField_ZoneItem_Leave : CombatField_ZoneItem
{
    /// <summary>
    /// The zone queries above use only the inherited Rect: a point inside a leave zone makes
    /// IsActiveAtPos return 2 and lets GetActivePos accept the move.
    /// </summary>
    public enum ENUM_LeaveType
    {
        E_NextLevel,
        E_NextZone
    };

    public Vector2 leavePos;
    public CombatField_Zones nextZone;

    public GameObject treasureExitHint;

    public int selfEntranceIdx;
    public int entranceIdx;
    public ENUM_LeaveType leaveType;
    public ENUM_Dir leaveDir;
    public string param;

    public SceneObject_Blocker blocker;             // which blocker block current zone? life & death
}
