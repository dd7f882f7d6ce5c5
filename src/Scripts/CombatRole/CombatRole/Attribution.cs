using UnityEngine;
using System.Collections;
using EnumDefine;

// A role's attributes. InitAttribution takes the role's RoleAttrLib row (scaled by CombatRole.InitRole); equipment,
// passives, talents, achievements and buffs then add to or take from them through AdjustRoleAttr
// (ENUM_CombatFieldAttrType). Speeds are in percent (100 is normal), crit is a chance in percent, critBonus the
// damage multiplier of a critical hit, atkPer a fraction added to the attack, cooldown the percent added to skill
// cooldowns, blood the percent of damage dealt that heals the attacker, debuffResist the chance in percent to shrug off
// a debuff. The counted values (HP, lives, MP, rage, shield) tell their listeners of every change. Serialized, as the
// role's other data (RoleAIManager, RolePassiveManager, RoleEquipmentManager): a role prefab holds a blank one.
[System.Serializable]
public class Attribution
{
	[System.Serializable]
	public class AttrValue
	{
		public float current;

		public void InitValue(float value){
			current = value;
		}

		public void AdjustValue(float value){
			current += value;
		}
	}

	// MP is counted in skill charges and rage in percent: no table gives their maximum
	public const int MAX_MP = 5;
	public const int MAX_RAGE = 100;

	public delegate void Delegate_Attribution_OnHPChanged(float curHP, float maxHP);
	public delegate void Delegate_Attribution_OnShieldChanged(float curShield, float maxHP);
	public delegate void Delegate_Attribution_OnCountChanged(int curValue, int maxValue);
	public delegate void Delegate_Attribution_OnATKSpeedChanged(float value);

	public Delegate_Attribution_OnHPChanged Event_OnHPChanged;
	public Delegate_Attribution_OnShieldChanged Event_OnShieldChanged;
	public Delegate_Attribution_OnCountChanged Event_OnHPCountChanged;
	public Delegate_Attribution_OnCountChanged Event_OnMPChanged;
	public Delegate_Attribution_OnCountChanged Event_OnRageChanged;
	public Delegate_Attribution_OnATKSpeedChanged Event_OnATKSpeedChanged;

	public AttrValue maxHP = new AttrValue();
	public AttrValue atkBase = new AttrValue();
	public AttrValue atkPer = new AttrValue();
	public AttrValue def = new AttrValue();
	public AttrValue crit = new AttrValue();
	public AttrValue critBonus = new AttrValue();
	public AttrValue moveSpeed = new AttrValue();
	public AttrValue atkSpeed = new AttrValue();
	public AttrValue cooldown = new AttrValue();
	public AttrValue blood = new AttrValue();
	public AttrValue debuffResist = new AttrValue();
	// the chance (0..1) that this role's strike lands at all
	public AttrValue hitRate = new AttrValue();

	public float curHP;
	public int curHPCount;
	public int maxHPCount;
	public int curMP;
	public int maxMP = MAX_MP;
	public int curRage;
	public int maxRage = MAX_RAGE;
	public float curShield;

	// whether the last strike worked out against this role missed (DamageCalculator)
	public bool isMiss;

	public float curMaxHP { get { return maxHP.current; } }

	// a fresh roll of this role's critical chance, made once per strike
	public bool isCrit { get { return Random.Range(0, 100) < crit.current; } }

	public void InitAttribution(float mSpeed, float aSpeed, float hp, int hpCount, int hpRegen,
	                            float atk, float defValue, float critValue, float critBonusValue, float hit){
		moveSpeed.InitValue(mSpeed);
		atkSpeed.InitValue(aSpeed);
		maxHP.InitValue(hp);
		atkBase.InitValue(atk);
		atkPer.InitValue(0);
		def.InitValue(defValue);
		crit.InitValue(critValue);
		critBonus.InitValue(critBonusValue);
		cooldown.InitValue(0);
		blood.InitValue(0);
		debuffResist.InitValue(0);
		hitRate.InitValue(hit);
		isMiss = false;

		maxHPCount = hpCount;
		SetCurHPCount(hpCount);
		SetCurHP(hp);
		SetCurMP(maxMP);
		SetCurRage(0);
		SetCurShield(0);

		if(Event_OnATKSpeedChanged != null){
			Event_OnATKSpeedChanged(atkSpeed.current);
		}
	}

	public void AdjustRoleAttr(ENUM_CombatFieldAttrType attrType, object value, ENUM_AttrChangeSource attrSource){
		float v = System.Convert.ToSingle(value);
		switch(attrType){
		case ENUM_CombatFieldAttrType.E_MaxHPValue:
			maxHP.AdjustValue(v);
			// a raised maximum comes with as much HP, to a living role; a lowered one cuts what is above it
			SetCurHP(v > 0 && curHP > 0 ? curHP + v : curHP);
			break;
		case ENUM_CombatFieldAttrType.E_BaseATK:
			atkBase.AdjustValue(v);
			break;
		case ENUM_CombatFieldAttrType.E_PercentATK:
			atkPer.AdjustValue(v);
			break;
		case ENUM_CombatFieldAttrType.E_BaseDEF:
			def.AdjustValue(v);
			break;
		case ENUM_CombatFieldAttrType.E_Crit:
			crit.AdjustValue(v);
			break;
		case ENUM_CombatFieldAttrType.E_CritBonus:
			critBonus.AdjustValue(v);
			break;
		case ENUM_CombatFieldAttrType.E_MoveSpeed:
			moveSpeed.AdjustValue(v);
			break;
		case ENUM_CombatFieldAttrType.E_Cooldown:
			cooldown.AdjustValue(v);
			break;
		case ENUM_CombatFieldAttrType.E_ATKSpeed:
			atkSpeed.AdjustValue(v);
			if(Event_OnATKSpeedChanged != null){
				Event_OnATKSpeedChanged(atkSpeed.current);
			}
			break;
		case ENUM_CombatFieldAttrType.E_Blood:
			blood.AdjustValue(v);
			break;
		case ENUM_CombatFieldAttrType.E_DebuffResist:
			debuffResist.AdjustValue(v);
			break;
		}
	}

	public void SetCurHP(float value){
		curHP = Mathf.Clamp(value, 0, curMaxHP);
		if(Event_OnHPChanged != null){
			Event_OnHPChanged(curHP, curMaxHP);
		}
	}

	// value > 0 heals, value < 0 hurts; a hurt that may use the shield takes from the shield first
	public void AdjustHP(float value, bool useShield = false){
		if(value < 0 && useShield && curShield > 0){
			float absorbed = Mathf.Min(curShield, -value);
			SetCurShield(curShield - absorbed);
			value += absorbed;
		}
		SetCurHP(curHP + value);
	}

	public void SetCurHPCount(int value){
		curHPCount = Mathf.Clamp(value, 0, maxHPCount);
		if(Event_OnHPCountChanged != null){
			Event_OnHPCountChanged(curHPCount, maxHPCount);
		}
	}

	// losing a life while another remains brings the HP back to full (CombatRole.TakeDamage revives on it)
	public void AdjustHPCount(int value){
		SetCurHPCount(curHPCount + value);
		if(value < 0 && curHPCount > 0){
			SetCurHP(curMaxHP);
		}
	}

	public void SetCurMP(int value){
		curMP = Mathf.Clamp(value, 0, maxMP);
		if(Event_OnMPChanged != null){
			Event_OnMPChanged(curMP, maxMP);
		}
	}

	public void AdjustMP(int value){
		SetCurMP(curMP + value);
	}

	public void SetCurRage(int value){
		curRage = Mathf.Clamp(value, 0, maxRage);
		if(Event_OnRageChanged != null){
			Event_OnRageChanged(curRage, maxRage);
		}
	}

	public void AdjustRage(int value){
		SetCurRage(curRage + value);
	}

	public void SetCurShield(float value){
		curShield = Mathf.Max(0, value);
		if(Event_OnShieldChanged != null){
			Event_OnShieldChanged(curShield, curMaxHP);
		}
	}

	public void AdjustShield(float value){
		SetCurShield(curShield + value);
	}
}
