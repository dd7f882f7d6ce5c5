/*
 * Binds one player HUD block to a player. It subscribes to the player's HP, MP, shield, key, gold
 * and soul change events and redraws the matching widgets when they fire. InitPlayerInfo must run
 * first: it drops any earlier player's subscriptions, pushes the current values and clears the
 * buff widgets. UpdatePlayerInfo must be called to keep the buff widgets in step with the player's
 * buffs. Loot hints are stacked under lootHintRoot, and each hint calls back into DisposeLootHint
 * when its fade ends.
 */
using UnityEngine;
using UnityEngine.UI ;
using System.Collections.Generic ;

public class UI_PlayerInfo : MonoBehaviour {

	public Image protraitIcon ;
	public Text nameStr ;
	public Text keyStr ;
	public Text goldStr ;
	public Text soulStr ;

	public Text hpText ;
	public Image hpbar ;
	public Text shieldText ;
	public Image shieldbar ;

	public GameObject mpPrefab ;
	public Transform mpRoot ;
	public List<GameObject> mpList ;

	public Transform buffRoot;
	public UI_PlayerInfo_Buff buffPrefab ;
	/// <summary>
	/// Widgets kept index-aligned with the owner's buff list by UpdatePlayerInfo.
	/// </summary>
	List<UI_PlayerInfo_Buff> buffList = new List<UI_PlayerInfo_Buff>();

	public Transform goldRoot ;
	public Transform soulRoot ;

	public string lootHintResPath ;
	public Transform lootHintRoot ;
	/// <summary>
	/// Active loot hints, oldest first; a new hint is appended only after every existing hint has
	/// been pushed down.
	/// </summary>
	List<UI_PlayerInfo_LootHint> lootHintList = new List<UI_PlayerInfo_LootHint>();

	public CombatRole_Player ownerPlayer ;
	public GameObject hardModeGO ;

	public void InitPlayerInfo( CombatRole_Player player )
	{
		// Unhooks the previous player's handlers so the same block can be rebound without leaving
		// stale or doubled subscriptions.
		if( ownerPlayer != null )
		{
			Dispose();
		}

		ownerPlayer = player ;
		ownerPlayer.roleAttr.Event_OnHPChanged += UpdateHPBar;
		ownerPlayer.roleAttr.Event_OnMPChanged += UpdateMP;
		ownerPlayer.roleAttr.Event_OnShieldChanged += UpdateShildBar;
		ownerPlayer.Event_CombatRolePlayer_OnAdjustKey += OwnerPlayer_Event_CombatRolePlayer_OnAdjustKey;
		ownerPlayer.Event_CombatRolePlayer_OnAdjustGold += OwnerPlayer_Event_CombatRolePlayer_OnAdjustGold;
		ownerPlayer.Event_CombatRolePlayer_OnAdjustSoul += OwnerPlayer_Event_CombatRolePlayer_OnAdjustSoul;

		nameStr.text = player.roleName ;

		// The events only report changes, so the current values are pushed once here; the shield
		// bar is scaled against max HP, not a separate shield maximum.
		UpdateHPBar( player.roleAttr.curHP , player.roleAttr.curMaxHP );
		UpdateMP( player.roleAttr.curMP , player.roleAttr.maxMP );
		UpdateShildBar( player.roleAttr.curShield , player.roleAttr.curMaxHP );
		OwnerPlayer_Event_CombatRolePlayer_OnAdjustGold( player ,  player.gold );
		OwnerPlayer_Event_CombatRolePlayer_OnAdjustSoul( player , player.soul );

		// Buff widgets from a previous binding are destroyed; UpdatePlayerInfo recreates them as
		// needed.
		if( buffList.Count > 0)
		{
			for( int i = 0 ; i < buffList.Count ; i ++)
			{
				Destroy( buffList[i].gameObject ) ;
			}
		}
		buffList.Clear();

		// The hard-mode marker is shown for every difficulty other than normal.
		hardModeGO.gameObject.SetActive( RuntimeDataManager.worldData.curDifficuty != EnumDefine.ENUM_Difficuty.E_Normal );
	}

	public void UpdatePlayerInfo()
	{
		if( ownerPlayer == null  )
		{
			return ;
		}

		// Walks the owner's buffs by index, instantiating a widget whenever the widget list is
		// shorter, then refreshing its name and life fraction; the icon sprite is passed as null.
		for( int i = 0 ; i < ownerPlayer.buffManager.buffList.Count ; i ++ )
		{
			if( i >= buffList.Count )
			{
				UI_PlayerInfo_Buff temp = Instantiate( buffPrefab ) ;
				temp.transform.SetParent( buffRoot );
				temp.transform.localScale = Vector3.one ;
				buffList.Add( temp );
			}
			buffList[i].UpdateBuffIcon( null , ownerPlayer.buffManager.buffList[i].buffData.buffName );
			buffList[i].UpdateCooldown( ownerPlayer.buffManager.buffList[i].lifePer );
		}
		// Removes surplus widgets from the end so indices stay aligned; with 3 buffs and 5
		// widgets, widget 4 and then widget 3 are destroyed.
		for( int i = buffList.Count - 1 ; i >= ownerPlayer.buffManager.buffList.Count ; i -- )
		{
			Destroy( buffList[i].gameObject );
			buffList.RemoveAt( i ) ;
		}
	}

	public void Dispose()
	{
		// Removes every handler added in InitPlayerInfo and clears the owner, after which
		// UpdatePlayerInfo returns at once and a second Dispose does nothing.
		if( ownerPlayer != null )
		{
			ownerPlayer.roleAttr.Event_OnHPChanged -= UpdateHPBar;
			ownerPlayer.roleAttr.Event_OnMPChanged -= UpdateMP;
			ownerPlayer.roleAttr.Event_OnShieldChanged -= UpdateShildBar;
			ownerPlayer.Event_CombatRolePlayer_OnAdjustKey -= OwnerPlayer_Event_CombatRolePlayer_OnAdjustKey;
			ownerPlayer.Event_CombatRolePlayer_OnAdjustGold -= OwnerPlayer_Event_CombatRolePlayer_OnAdjustGold;
			ownerPlayer.Event_CombatRolePlayer_OnAdjustSoul -= OwnerPlayer_Event_CombatRolePlayer_OnAdjustSoul;
			ownerPlayer = null ;
		}
	}

	public void UpdateHPBar( float curHP , float maxHP )
	{
		// Both values are rounded up for the text, so 12.2 of 40 shows as 13/40 while the bar
		// fills to 0.305.
		hpbar.fillAmount = curHP / maxHP ;
		hpText.text = string.Empty + Mathf.CeilToInt( curHP ) + "/" + Mathf.CeilToInt( maxHP ) ;
	}

	public void UpdateShildBar( float curShield , float maxHP )
	{
		// The shield fill is relative to max HP; the text is blank unless the rounded-up shield is
		// positive, so 0.3 shows as 1 and 0 shows nothing.
		shieldbar.fillAmount = curShield / maxHP ;
		int curShieldInt = Mathf.CeilToInt( curShield ) ;
		shieldText.text = string.Empty +  ( curShieldInt > 0 ? curShieldInt.ToString() : string.Empty ) ;
	}

	public void UpdateMP( int curMP , int maxMP  )
	{
		// All pips are destroyed and maxMP fresh ones are instantiated on each call, so the
		// creation loop below starts at zero.
		for( int i = mpList.Count - 1 ; i >= 0 ; i-- )
		{
			Destroy( mpList[i].gameObject ) ;
			mpList.RemoveAt( i ) ;
		}

		for( int i = mpList.Count ; i < maxMP ; i ++ )
		{
			GameObject temp = Instantiate( mpPrefab ) ;
			temp.SetActive( true );
			temp.transform.SetParent( mpRoot ) ;
			temp.transform.localScale = Vector3.one ;
			mpList.Add( temp );
		}

		// The first curMP pips show their mpIcon child and the rest hide it; with 2 of 4 MP, pips
		// 0 and 1 are lit and pips 2 and 3 are dark.
		for( int i = 0 ; i < curMP ; i ++ )
		{
			mpList[i].transform.FindChild("mpIcon").gameObject.SetActive( true );
		}

		for( int i = curMP ; i < maxMP ; i ++ )
		{
			mpList[i].transform.FindChild("mpIcon").gameObject.SetActive( false );
		}
	}

	public void OwnerPlayer_Event_CombatRolePlayer_OnAdjustKey(CombatRole_Player role, int curKey)
	{
		keyStr.text = string.Empty + curKey ;
	}

	public void OwnerPlayer_Event_CombatRolePlayer_OnAdjustGold(CombatRole_Player role, int curGold)
	{
		goldStr.text = string.Empty + curGold ;
	}

	public void OwnerPlayer_Event_CombatRolePlayer_OnAdjustSoul(CombatRole_Player role, int curSoul)
	{
		soulStr.text = string.Empty + curSoul ;
	}

	public void AddLootHint( StaticData_LootItem lootData )
	{
		// Loot items without hint text produce no hint.
		if( string.IsNullOrEmpty( lootData.itemLootHint ) ) return ;

		// The hint object comes from the object pool; if none is returned, nothing is added.
		Transform objT = ObjectPool.instance.GetObjectByResPath( lootHintResPath , true );

		if( objT != null)
		{
			objT.SetParent( lootHintRoot );
			// This half scale is overwritten by the hint's own Update, which starts its pop-in at
			// full scale.
			objT.transform.localScale = Vector3.one * 0.5f;
			UI_PlayerInfo_LootHint hintComp = objT.GetComponent<UI_PlayerInfo_LootHint>();
			hintComp.UpdateLootHint( lootData , this );
			// Each older hint lowers its target height by 50 units, so the newest hint sits at the
			// top and the rest slide down.
			for (int i = 0; i < lootHintList.Count; i++)
			{
				lootHintList[i].MoveDown ();
			}
			lootHintList.Add( hintComp );
		}
	}

	/// <summary>
	/// Called by a hint when its fade-out ends; the hint is recycled only if it is still in the
	/// list, and only the first match is removed.
	/// </summary>
	public void DisposeLootHint( UI_PlayerInfo_LootHint hint)
	{
		for (int i = 0; i < lootHintList.Count; i++)
		{
			if(lootHintList[i].Equals(hint))
			{
				lootHintList.RemoveAt (i);
				hint.DisposeLootHint();
				break;
			}
		}
	}

	public void BTNCallback_OnShowPlayerDetail()
	{
		// Fills the detail panel for this block's player and plays the click sound.
		UIManager.instance.combatfieldPanel.playerDetailPanel.UpdatePlayerDetail( ownerPlayer );
		SoundCue.PlayPrefabAndDestroy( "SFX/SFX_UI_General_Click" );
	}
}
