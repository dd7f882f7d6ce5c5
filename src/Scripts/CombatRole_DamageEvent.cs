/*
 * Fires a reaction on a role each time enough damage builds up to reach a share of its max HP.
 * SetOwner must run first to bind the role and fill the budget. Each OnTakeDamage call then drains
 * that budget and, when it runs out, plays an animation or starts a hit-fly before refilling.
 */
using UnityEngine;

[System.Serializable]
public class CombatRole_DamageEvent
{
        public enum ENUM_DamgeEventType
        {
            E_PlayAnim,
            E_BeHitFly,
        }

        public float triggerHPPercent;
        public ENUM_DamgeEventType eventType;
        public string aniName;

        CombatRole     roleOwner;
        /// <summary>
        /// Remaining damage budget before the next trigger; it counts down toward zero.
        /// </summary>
        float     curHP;

        public void SetOwner(CombatRole o)
        {
            roleOwner = o;
            curHP = roleOwner.roleAttr.curMaxHP * triggerHPPercent;
        }

        public void OnTakeDamage(float dmg, Vector2 hitDir)
        {
            // Damage is added, so only negative values drain the budget. Example: max HP 1000 at
            // 0.2 gives 200; adding -250 yields -50 and triggers.
            curHP += dmg;
            if(curHP <= 0)
            {
                switch(eventType)
                {
                    case ENUM_DamgeEventType.E_PlayAnim:
                        roleOwner.roleStateMachine.ExecuteAnyAnimActionState(aniName, string.Empty);
                        break;
                    case ENUM_DamgeEventType.E_BeHitFly:
                        // If the role cannot be hit-flown, nothing plays, but the budget still
                        // refills below.
                        if (roleOwner.roleStatus.canBeHitFly.curStatus)
                        {
                            roleOwner.roleStateMachine.EnterHitFly(5.0f, hitDir * 5.0f, null);
                        }
                        break;
                }

                // Refilling discards the overshoot, so the -50 above does not carry into the next
                // cycle.
                curHP = roleOwner.roleAttr.curMaxHP * triggerHPPercent;
            }
        }
}
