/*
 * BuffManager keeps a role's buff list. AddBuff stacks onto an entry with the same data object;
 * otherwise it rolls debuff resistance, checks element immunity and creates a new BaseBuff.
 * AddStack applies the effect by type: HP buffs store a per-tick amount in param, attribute buffs
 * adjust attributes, and temp-passive buffs add passives. Update counts life down, ticks on
 * schedule and, at expiry, broadcasts a removal RPC. Removal runs Dispose, which reverts the
 * effects and calls back into the manager to drop the entry from the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class BaseBuff {
	public System.Action<BaseBuff> OnRemoveBuff;
	public BuffManager ownerManager;
	public StaticData_BuffItem buffData;
	public int uniqueId;
	public int currentStack;


	/// <summary>
	/// Remaining lifetime in seconds; every AddStack refills it to the full duration.
	/// </summary>
	private float curLift;
	/// <summary>
	/// Remaining-life threshold at which the next Tick fires.
	/// </summary>
	private float nextTick;
	public string param;


	/// <summary>
	/// Fraction of life left: 1 right after a stack, falling toward 0.
	/// </summary>
	public float lifePer{ 
		get{ 
			return curLift / buffData.buffDuration;
		}
	}



	public void InitCombatRole_Buff(BuffManager o,StaticData_BuffItem bData) {
		ownerManager = o;
		buffData = bData;
		// Bound to the manager so that Dispose removes this buff from the list.
		OnRemoveBuff = ownerManager.OnRemoveBuff;

		if(!String.IsNullOrEmpty(bData.effectResPath)) {
			ownerManager.ownerRole.AddModelEffectNetwork(bData.effectSlotType,bData.effectResPath);
		}
	}



	public void AddStack(int stackCount,string p) {
		// play sfx
		if(!String.IsNullOrEmpty(buffData.sfxResPath)) {
			SoundCue.PlayPrefabAndDestroy(buffData.sfxResPath);
		}
		int maxStack = buffData.buffMaxStack;
		// Clamps the added stacks to the room left. With max 5, current 4 and an add of 3,
		// realStackCount is 1 and currentStack ends at 5. At max, realStackCount is 0, so only the
		// duration refreshes.
		int realStackCount = currentStack+stackCount <= maxStack? stackCount : maxStack - currentStack;
		currentStack = Mathf.Min (currentStack+realStackCount, maxStack);
		curLift = buffData.buffDuration;
		nextTick = curLift;
		param = p;
		if(buffData.buffType == EnumDefine.ENUM_CombatFieldBuffType.E_HPChange) {
			// Dmg Buff Effect
			// param1
			// I:Percent|P,ign_shock
			string[] subs = DataUtils.SplitStringToStringList(buffData.param1); //subs[0] == dmgType    subs[1] == percentNum
			// Uses the total stack count, not just the added stacks. param1 must split into at
			// least three entries, since indexes 1 and 2 are read.
			float oriValue = Fun.GetFloat(subs[1])*currentStack;
			float value = oriValue;
			// "Percent" scales by current max HP. "ParamPercent" scales by the number passed in p.
			// Otherwise the raw value is used.
			if(subs[2].Equals("Percent")) {
				value = ownerManager.ownerRole.roleAttr.curMaxHP*oriValue;

			} else if(subs[2].Equals("ParamPercent")) {
				value = Fun.GetFloat(param) * oriValue;
			}

			// Spreads the total over buffTick ticks and rounds away from zero. For example, -0.05
			// with 2 stacks and max HP 1000 gives -100; with 4 ticks that is -25 per tick, stored
			// in param for Tick.
			value /= buffData.buffTick;
			value = value>=0? Mathf.Ceil(value) : Mathf.Floor(value);
			param = value.ToString();
			if(!String.IsNullOrEmpty(buffData.param2)) {
				subs = DataUtils.SplitStringToStringList(buffData.param2);
				for(int i = 0, m = subs.Length;i < m;i++) {
					string[] subs2 = subs[i].Split(':');
					EnumDefine.ENUM_CombatFieldAttrType attrType = (EnumDefine.ENUM_CombatFieldAttrType)Enum.Parse(typeof(EnumDefine.ENUM_CombatFieldAttrType),subs2[0]);
					// Adjusts by realStackCount, so repeated stacking accumulates; Dispose
					// subtracts by currentStack.
					ownerManager.ownerRole.AdjustAttrNetwork(attrType,Fun.GetFloat(subs2[1]) * realStackCount,EnumDefine.ENUM_AttrChangeSource.E_Buff);
				}
			}

			ResetTickTime();
		
		} else if(buffData.buffType == EnumDefine.ENUM_CombatFieldBuffType.E_AttrChange) {
			// Attr Buff Effect
			// param1
			// S:MaxHP:0.1,N:PowerLevel:0.5
			string[] subs = DataUtils.SplitStringToStringList(buffData.param1);
			for(int i = 0, m = subs.Length;i < m;i++) {
				string[] subs2 = subs[i].Split(':');
				EnumDefine.ENUM_CombatFieldAttrType attrType = (EnumDefine.ENUM_CombatFieldAttrType)Enum.Parse(typeof(EnumDefine.ENUM_CombatFieldAttrType),subs2[0]);
				ownerManager.ownerRole.AdjustAttrNetwork(attrType,Fun.GetFloat(subs2[1]) * realStackCount,EnumDefine.ENUM_AttrChangeSource.E_Buff);
			}

		} else if(buffData.buffType == EnumDefine.ENUM_CombatFieldBuffType.E_TempPassive) {
			// Passive Buff Effect
			// param1
			// S:MaxHP:0.1,N:PowerLevel:0.5
			string[] subs = DataUtils.SplitStringToStringList(buffData.param1);
			for(int i = 0, m = subs.Length;i < m;i++) {
				string[] subs2 = subs[i].Split(':');
				ownerManager.ownerRole.OnAddPassiveNetwork(Fun.GetInt(subs2[0]),Fun.GetInt(subs2[1]),true);
			}
		}
		Debug.Log ("[Buff] Role : "+ownerManager.ownerRole.roleName+" get buff : "+buffData.buffName+" : "+currentStack);
	}

	/// <summary>
	/// Lowers nextTick by duration/(tick+1). With duration 10 and 4 ticks the step is 2, so ticks
	/// fire at remaining life 8, 6, 4 and 2, and expiry comes at 0.
	/// </summary>
	private void ResetTickTime() {
		nextTick -= buffData.buffDuration * 1f / (buffData.buffTick + 1);
	}

	public bool Update(float dt){
		// A negative duration skips the countdown entirely, so such a buff neither ticks nor
		// expires by time.
		if(buffData.buffDuration >= 0) {
			curLift -= dt;
			if(curLift <= 0) {
				// Removal is broadcast to all clients instead of done locally.
				ownerManager.ownerRole.photonView.RPC("RemoveBuffByIdNetwork",PhotonTargets.All,buffData.buffId);
				return true;
			} else if (curLift <= nextTick) {
				Tick();
			}
		}

		return false;
	}
	public void Tick() {
		if(!String.IsNullOrEmpty(buffData.tickResPath)) {
			ownerManager.ownerRole.AddModelBuffTickEffect(buffData.tickResPath);
		}
		if(!String.IsNullOrEmpty(buffData.tickSfxResPath)) {
			SoundCue.PlayPrefabAndDestroy(buffData.tickSfxResPath);
		}
		if(buffData.buffType == EnumDefine.ENUM_CombatFieldBuffType.E_HPChange) {
			// Dmg Buff Tick Effect
			// param1
			// I:Percent|P,ign_shock
			string[] subs = DataUtils.SplitStringToStringList(buffData.param1); //subs[0] == dmgType    subs[1] == percentNum
			DMGResult.ENUM_DMG_Type buffDmgType  = (DMGResult.ENUM_DMG_Type)Enum.Parse(typeof(DMGResult.ENUM_DMG_Type),subs[0]);
			float value = Fun.GetFloat(param);
			// Keeps a tick from taking HP below 1. At HP 10 a value of -25 becomes -9, leaving 1
			// HP. Below 1 HP the value is zeroed. Positive values pass through.
			if(ownerManager.ownerRole.roleAttr.curHP < 1)
			{
				value = 0.0f;
			}
			else if(ownerManager.ownerRole.roleAttr.curHP + value < 1)
			{
				value = -ownerManager.ownerRole.roleAttr.curHP + 1.0f;
			}

			ownerManager.ownerRole.photonView.RPC("TakeDamageNetwork",PhotonTargets.All,value,DMGResult.Enum_DMG_HitType.E_Hit,buffDmgType,Vector2.zero,true);
		}
		ResetTickTime();
	}

	/// <summary>
	/// Reverses AddStack's attribute and passive changes, removes the model effect, then notifies
	/// OnRemoveBuff so the manager drops this buff from its list.
	/// </summary>
	public void Dispose(){
		if(buffData.buffType == EnumDefine.ENUM_CombatFieldBuffType.E_HPChange) {
			// Dmg Buff Effect
			// param1
			// I:Percent|P,ign_shock
			if(!String.IsNullOrEmpty(buffData.param2)) {
				string[] subs = DataUtils.SplitStringToStringList(buffData.param2);
				for(int i = 0, m = subs.Length;i < m;i++) {
					string[] subs2 = subs[i].Split(':');
					EnumDefine.ENUM_CombatFieldAttrType attrType = (EnumDefine.ENUM_CombatFieldAttrType)Enum.Parse(typeof(EnumDefine.ENUM_CombatFieldAttrType),subs2[0]);
					// Subtracts per currentStack, matching the per-stack additions made by
					// AddStack.
					ownerManager.ownerRole.AdjustAttrNetwork(attrType,(-Fun.GetFloat(subs2[1])) * currentStack,EnumDefine.ENUM_AttrChangeSource.E_Buff);
				}
			}
		} else if(buffData.buffType == EnumDefine.ENUM_CombatFieldBuffType.E_AttrChange) {
			// Attr Buff Effect
			// param1
			// S:MaxHP:0.1,N:PowerLevel:0.5
			string[] subs = DataUtils.SplitStringToStringList(buffData.param1);
			for(int i = 0, m = subs.Length;i < m;i++) {
				string[] subs2 = subs[i].Split(':');
				EnumDefine.ENUM_CombatFieldAttrType attrType = (EnumDefine.ENUM_CombatFieldAttrType)Enum.Parse(typeof(EnumDefine.ENUM_CombatFieldAttrType),subs2[0]);
				ownerManager.ownerRole.AdjustAttrNetwork(attrType,(-Fun.GetFloat(subs2[1])) * currentStack,EnumDefine.ENUM_AttrChangeSource.E_Buff);
			}
		} else if(buffData.buffType == EnumDefine.ENUM_CombatFieldBuffType.E_TempPassive) {
			// Passive Buff Effect
			// param1
			// S:MaxHP:0.1,N:PowerLevel:0.5
			string[] subs = DataUtils.SplitStringToStringList(buffData.param1);
			for(int i = 0, m = subs.Length;i < m;i++) {
				string[] subs2 = subs[i].Split(':');
				ownerManager.ownerRole.OnRemovePassiveNetwork(Fun.GetInt(subs2[0]),true);
			}
		}
		

		if(!String.IsNullOrEmpty(buffData.effectResPath)) {
			ownerManager.ownerRole.RemoveModelEffect(buffData.effectResPath);
		}

		Debug.Log ("[Buff] Role : "+ownerManager.ownerRole.roleName+" remove buff : "+buffData.buffName+" : "+currentStack);

		if(OnRemoveBuff != null){
			OnRemoveBuff(this);
		}

	}
}

public class BuffManager {
	public CombatRole ownerRole;
	public List<BaseBuff> buffList = new List<BaseBuff>();

	/// <summary>
	/// Counter that hands each new buff a distinct uniqueId; InitBuffManager resets it to 0.
	/// </summary>
	private int buffUniqueIdx = 0;
	public void InitBuffManager(CombatRole o) {
		ownerRole = o;
		buffUniqueIdx = 0;
	}
	public void Update(float dt) {
		for(int i = 0;i<buffList.Count;i++) {
			buffList[i].Update(dt);
		}
	}

	public void AddBuff(int buffId) {
		StaticData_BuffItem buffData = StaticDataManager.buffLib.GetBuffById(buffId);
		if(buffData != null) {
			AddBuff(buffData);
		} else {
			Debug.Log("[Buff] Cant add buff [" + buffId + "] for role [" + ownerRole.roleName + "], reason : No static buff data.");
		}
	}


	public void AddBuff(int buffId,int buffStack, string param = "") {
		StaticData_BuffItem buffData = StaticDataManager.buffLib.GetBuffById(buffId);
		if(buffData != null) {
			AddBuff(buffData,buffStack,param);
		} else {
			Debug.Log("[Buff] Cant add buff [" + buffId + "] for role [" + ownerRole.roleName + "], reason : No static buff data.");
		}
	}

	public void AddBuff(StaticData_BuffItem buffData) {
		AddBuff (buffData, 1);
	}

	public void AddBuff(StaticData_BuffItem buffData, int buffStack,string param = "") {
		for(int i = 0;i<buffList.Count;i++){
			// Matches by reference to the static data object, so a second add of the same buff
			// only stacks it.
			if(buffList[i].buffData == buffData){
				buffList[i].AddStack (buffStack,param);
				return;
			}
		}


		// debuffResist acts as a percent chance. At 30, draws 0 to 29 of 0 to 99 resist, which is
		// 30%.
		if(buffData.isDebuff && UnityEngine.Random.Range(0,100) < ownerRole.roleAttr.debuffResist.current)
		{
			Debug.Log("[Buff] Resist Debuff : " + buffData.buffName);
			if(ownerRole is CombatRole_Player)
			{
				UIManager.instance.combatfieldPanel.SpawnResistTxtAtPos(ownerRole.modelManager.topPoint.position);
			}
			return;
		}

		// These four buff ids are refused when the role's matching status flag is off.
		if(buffData.buffId == 2011001 && !ownerRole.roleStatus.canBeFire.curStatus
			|| buffData.buffId == 2911201 && !ownerRole.roleStatus.canBePoison.curStatus
			|| buffData.buffId == 2011002 && !ownerRole.roleStatus.canBeFrozen.curStatus
			|| buffData.buffId == 1001 && !ownerRole.roleStatus.canBeShock.curStatus)
		{
			Debug.Log("[Buff] Resist Element Debuff : " + buffData.buffName);
			if(ownerRole is CombatRole_Player)
			{
				UIManager.instance.combatfieldPanel.SpawnResistTxtAtPos(ownerRole.modelManager.topPoint.position);
			}
			return;
		}

		BaseBuff newBuff = new BaseBuff();
		newBuff.InitCombatRole_Buff(this,buffData);
		newBuff.uniqueId = buffUniqueIdx;
		buffUniqueIdx++;
		newBuff.AddStack(buffStack,param);
		buffList.Add (newBuff);
	}
	/// <summary>
	/// Removes only the first matching entry, searching from the end.
	/// </summary>
	public void OnRemoveBuff(BaseBuff buff){
		for(int i = buffList.Count-1;i >= 0;i--){
			if(buffList[i] == buff){
				buffList.RemoveAt (i);
				return;
			}
		}

	}

	/// <summary>
	/// Disposes only the last buff with this id; Dispose's callback then removes it from the list.
	/// </summary>
	public void RemoveBuffById(int id){
		for(int i = buffList.Count-1;i >= 0;i--){
			if(buffList[i].buffData.buffId == id){
				buffList[i].Dispose ();
				return;
			}
		}
	}

	/// <summary>
	/// Iterates backward because each Dispose removes its own entry from buffList through
	/// OnRemoveBuff.
	/// </summary>
	public void RemoveAllBuff(){
		for(int i = buffList.Count-1;i >= 0;i--){
			buffList[i].Dispose ();
		}
	}
}
