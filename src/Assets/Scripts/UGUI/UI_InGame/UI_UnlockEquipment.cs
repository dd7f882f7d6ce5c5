/*
 * Shows an unlock card for either a new equipment item or a new passive, and pauses the game by
 * setting the time scale to zero. The close button takes effect only after the start animation
 * calls OnAnimCallback_CanPlayClose. The stop animation then calls OnAnimCallback_AnimFinsihed,
 * which disposes the equipment panel, hides the card and restores normal time.
 */
using UnityEngine ;

public class UI_UnlockEquipment : MonoBehaviour
{
	public UI_EquipUpgrade_Item equipInfoPanel ;
	public GameObject passivePanel;
	public UnityEngine.UI.Image passiveIcon;
	public UnityEngine.UI.Text passiveNameText;
	public UnityEngine.UI.Text passiveDesText ;

	public Animator animController ;
	bool canEnd = false ;

	public void ShowUnlockEquipment( StaticData_EquipItem equipData )
	{
		equipInfoPanel.gameObject.SetActive( true ) ;
		passivePanel.gameObject.SetActive( false ) ;
		equipInfoPanel.Update_EquipUpgradeItem( equipData , true ) ;
		animController.Play( "unlockEquipment_start" ) ;
		canEnd = false ;
		Time.timeScale = 0f ;
	}

	public void ShowUnlockPassive( StaticData_RolePassiveItem passiveData )
	{ 
		equipInfoPanel.gameObject.SetActive( false ) ;
		passivePanel.gameObject.SetActive( true ) ;
		// The passive's icon is looked up through the loot item that has the passive's resource
		// id.
		passiveIcon.sprite = UIUtils.GetItemIconSprite( StaticDataManager.lootItemLib.GetLootItemById( passiveData.passiveResId ).iconName );
		passiveIcon.SetNativeSize();
		passiveNameText.text = passiveData.passiveName ;
		passiveDesText.text = passiveData.passiveDes;
		animController.Play( "unlockEquipment_start" ) ;
		canEnd = false ;
		Time.timeScale = 0f ;
	}

	public void DisposeUnlockEquipment()
	{
		equipInfoPanel.Dispose_EquipUpgradeItem() ;
	}
	
	public void BTNCallback_Close()
	{
		if( canEnd ) animController.Play( "unlockEquipment_stop" ) ;
	}

	public void OnAnimCallback_CanPlayClose()
	{
		canEnd = true ;
	}

	public void OnAnimCallback_AnimFinsihed()
	{
		DisposeUnlockEquipment() ;
		this.gameObject.SetActive( false );
		Time.timeScale = 1f ;
	}
}
