/*
 * Swaps and recolors attachments on a Spine skeleton found under this object, to dress a character
 * in armor skins and to show or hide its mouth, ear and hair slots. Static tables filled once by
 * InitSkinData name the mouth slots and the armor slots. InitSetSkin must run after that, to cache
 * the skeleton and the default-skin mouth attachments. SetSkin_UpdateSkin copies a named skin's
 * armor-slot attachments into the skeleton's current skin, stores the show flags and calls
 * RecheckShowMouthAndEar. That method uses those flags, plus the hair and ear attachments
 * remembered by SetSkin_UpdateSlot, to fill or blank those slots. Setup names in SlotData are
 * written alongside the live attachments, so a reset to setup pose keeps the chosen look.
 */
using UnityEngine;
using Spine.Unity;
using System.Collections.Generic;
using Spine;

public class SetSkin : MonoBehaviour
{
    /// <summary>
    /// Filled by InitSkinData. SetSkin_UpdateSkin reads only the E_Armor entry and does nothing
    /// while that entry is missing or empty.
    /// </summary>
    private static Dictionary<EnumDefine.ENUM_SkinType, List<string>> slotDic = new Dictionary<EnumDefine.ENUM_SkinType, List<string>>();
    /// <summary>
    /// Names of the slots that InitSetSkin and RecheckShowMouthAndEar treat as mouth slots.
    /// </summary>
    private static List<string> mouthList = new List<string>();
    private static List<string> earForHairList = new List<string>();
    private static List<string> earForArmorList = new List<string>();

	SkeletonAnimation _skeletonAnimation;
	Skeleton _skeleton;

    /// <summary>
    /// The last attachments SetSkin_UpdateSlot placed on HAIR, HAIR_TOP, HAIR_BACK and HAIR_EAR.
    /// RecheckShowMouthAndEar puts them back when the matching armor flag is true, and a null
    /// leaves the slot empty.
    /// </summary>
    Spine.Attachment hairMainAttachment, hairTopAttachment, hairBackAttackment, earAttachment;

    /// <summary>
    /// Default-skin mouth attachments keyed by slot index and name. InitSetSkin caches them once so
    /// they can be re-added after being removed from the current skin.
    /// </summary>
    Dictionary<Skin.AttachmentKeyTuple, Spine.Attachment> mouthAttachmentDic = new Dictionary<Skin.AttachmentKeyTuple,Attachment>();
    /// <summary>
    /// Remembers a mouth slot's setup attachment name while the mouth is hidden, so that showing it
    /// again can restore the name. It is static and keyed by SlotData, so it outlives this
    /// component.
    /// </summary>
    static Dictionary<SlotData, string> mouthSetupNameDic = new Dictionary<SlotData, string>();

    public bool isShowMouthForHair = false, isShowMouthForArmor = false;
    public bool isShowEarForHair = false, isShowEarForArmor = false;
    public bool isShowHairMainForArmor = false, isShowHairTopForArmor = false, isShowHairBackForArmor = false;

    /// <summary>
    /// Must run after InitSkinData, or mouthList is empty and nothing is cached. A second call adds
    /// the same keys again, and Dictionary.Add throws.
    /// </summary>
    public void InitSetSkin()
    {
		_skeletonAnimation = GetComponentInChildren<SkeletonAnimation>();
		_skeleton = _skeletonAnimation.skeleton;

		var slots = _skeleton.Slots;
		for (int i = 0, count = slots.Count; i < count; ++i)
		{
			var slot = slots.Items[i];
            if (mouthList.Contains(slot.Data.Name))
            {
                List<string> nameList = new List<string>();
                _skeleton.Data.DefaultSkin.FindNamesForSlot(i, nameList);
                for (int j = 0; j < nameList.Count; ++j)
                {
                    Skin.AttachmentKeyTuple key = new Skin.AttachmentKeyTuple(i, nameList[j]);
                    mouthAttachmentDic.Add(key, _skeleton.Data.DefaultSkin.GetAttachment(i, nameList[j]));
                }
            }
		}
    }

    public void RecheckShowMouthAndEar()
    {
        var slots = _skeleton.Slots;
        for (int i = 0, count = slots.Count; i < count; ++i)
        {
            var slot = slots.Items[i];
            if (mouthList.Contains(slot.Data.Name))
            {
                RemoveAllAttachmentForSlotId(i);
                // The mouth shows only when both flags are true. Otherwise this slot's
                // current-skin entries stay removed and the slot is blanked.
                if ((isShowMouthForHair && isShowMouthForArmor))
                {
                    string setupName;
                    // Restores the setup name saved when the mouth was last hidden, since hiding
                    // emptied it.
                    if (string.IsNullOrEmpty(slot.Data.AttachmentName) && mouthSetupNameDic.TryGetValue(slot.Data, out setupName))
                        slot.Data.AttachmentName = setupName;
                    foreach (var kv in mouthAttachmentDic)
                    {
                        // The removal above cleared this slot's keys, so Add does not meet an
                        // existing key here.
                        _skeleton.Skin.Attachments.Add(kv.Key, kv.Value);
                        // The cached entry whose name equals the setup name becomes the visible
                        // attachment.
                        if (kv.Key.name == slot.Data.AttachmentName)
                        {
                            slot.Data.AttachmentName = kv.Value.Name;
                            slot.Attachment = kv.Value;
                        }
                    }
                }
                else
                {
                    // Saves the setup name before blanking it. An empty name is not saved, so
                    // hiding twice keeps the remembered name.
                    if (!string.IsNullOrEmpty(slot.Data.AttachmentName))
                        mouthSetupNameDic[slot.Data] = slot.Data.AttachmentName;
                    slot.Data.AttachmentName = string.Empty;
                    slot.Attachment = null;
                }
            }
            else {
                // For armor-controlled hair and ear slots, a true flag shows the attachment cached
                // by SetSkin_UpdateSlot, or nothing if none was cached. A false flag empties the
                // slot; for example, isShowHairTopForArmor false blanks HAIR_TOP even when
                // hairTopAttachment is set.
                if (slot.Data.Name == "HAIR_BACK") {
                    slot.Data.AttachmentName = isShowHairBackForArmor ? (hairBackAttackment == null ? string.Empty : hairBackAttackment.Name) : string.Empty;
                    slot.Attachment = isShowHairBackForArmor ? hairBackAttackment : null;
                }
                if (slot.Data.Name == "HAIR_TOP") {
                    slot.Data.AttachmentName = isShowHairTopForArmor ? (hairTopAttachment == null ? string.Empty : hairTopAttachment.Name) : string.Empty;
                    slot.Attachment = isShowHairTopForArmor ? hairTopAttachment : null;
                }
                if (slot.Data.Name == "HAIR") {
                    slot.Data.AttachmentName = isShowHairMainForArmor ? (hairMainAttachment == null ? string.Empty : hairMainAttachment.Name) : string.Empty;
                    slot.Attachment = isShowHairMainForArmor ? hairMainAttachment : null;
                }
                if (slot.Data.Name == "HAIR_EAR") {
                    slot.Data.AttachmentName = isShowEarForArmor ? (earAttachment == null ? string.Empty : earAttachment.Name) : string.Empty;
                    slot.Attachment = isShowEarForArmor ? earAttachment : null;
                }
            }
        }
    }

    /// <summary>
    /// Writes the color to both the setup SlotData and the live slot, so a reset to setup pose
    /// keeps it. Only the first slot with that name changes, and an unknown name changes nothing.
    /// </summary>
    public void SetSkin_UpdateSlotColor(string slotName, Color c)
    {
        var slots = _skeleton.Slots;
        for (int i = 0, count = slots.Count; i < count; ++i)
            if (slots.Items[i].Data.Name == slotName)
            {
                slots.Items[i].Data.R = slots.Items[i].R = c.r;
                slots.Items[i].Data.G = slots.Items[i].G = c.g;
                slots.Items[i].Data.B = slots.Items[i].B = c.b;
                slots.Items[i].Data.A = slots.Items[i].A = c.a;
                return;
            }
    }

    /// <summary>
    /// Looks the name up in the default skin at this slot's index. A missing name clears the slot
    /// instead of keeping its old attachment.
    /// </summary>
    public void SetSkin_UpdateSlot(string slotName, string attachmentName)
    {
        var slots = _skeleton.Slots;
        for (int i = 0, count = slots.Count; i < count; ++i)
            if (slots.Items[i].Data.Name == slotName)
            {
				var attachment = _skeleton.Data.DefaultSkin.GetAttachment(i, attachmentName);
				if (attachment != null)
				{
                    slots.Items[i].Data.AttachmentName = attachmentName;
                    slots.Items[i].Attachment = _skeleton.Data.DefaultSkin.GetAttachment(i, attachmentName);
				}
                else
				{
                    slots.Items[i].Data.AttachmentName = string.Empty;
                    slots.Items[i].Attachment = null;
				}

				// Caches the hair or ear result, including null, for RecheckShowMouthAndEar. No
				// show flag is applied here, so the slot stays as set until that method runs.
				if (slots.Items[i].Data.Name == "HAIR_BACK") {
                    hairBackAttackment = slots.Items[i].Attachment;
				} else if (slots.Items[i].Data.Name == "HAIR_TOP")
				{
                    hairTopAttachment = slots.Items[i].Attachment;
                }
				else if (slots.Items[i].Data.Name == "HAIR")
				{
                    hairMainAttachment = slots.Items[i].Attachment;
                }
				else if (slots.Items[i].Data.Name == "HAIR_EAR")
				{
                    earAttachment = slots.Items[i].Attachment;
                }
				
                return;
            }
    }

    public void SetSkin_UpdateSkin(string skinName, bool isShowMouth, bool isShowEar, bool isShowHairMain, bool isShowHairBack, bool isShowHairTop)
    {
        // Returns before touching any slot or flag when InitSkinData has not filled the armor slot
        // list.
        if (!slotDic.ContainsKey(EnumDefine.ENUM_SkinType.E_Armor) || slotDic[EnumDefine.ENUM_SkinType.E_Armor].Count == 0)
            return;
        var slots = _skeleton.Slots;
        for (int i = 0, count = slots.Count; i < count; ++i)
        {
            var slot = slots.Items[i];
            if (!slotDic[EnumDefine.ENUM_SkinType.E_Armor].Contains(slot.Data.Name))
                continue;

            ReplaceSlotAttachment(i, slot, skinName);
		}

        _skeleton.slots = slots;

        isShowEarForArmor = isShowEar;
        isShowMouthForArmor = isShowMouth;
        isShowHairMainForArmor = isShowHairMain;
        isShowHairBackForArmor = isShowHairBack;
        isShowHairTopForArmor = isShowHairTop;

        RecheckShowMouthAndEar();

    }

    /// <summary>
    /// First clears this slot's entries from the current skin, so the Adds below never hit an
    /// existing key. It then copies the named skin's non-null entries for the slot and shows the
    /// one whose name equals the setup name; if none matches, the slot ends up empty.
    /// </summary>
    void ReplaceSlotAttachment(int slotidx, Spine.Slot slot, string skinName) {
        RemoveAllAttachmentForSlotId(slotidx);
        List<string> nameList = new List<string>();
        List<Spine.Attachment> attachmentList = new List<Spine.Attachment>();
        LGetAttachment(slotidx, skinName, nameList, attachmentList);
        Spine.Attachment useAttachment = null;
        for (int j = 0; j < nameList.Count; ++j)
        {
			if (attachmentList[j] != null)
                _skeleton.Skin.Attachments.Add(new Skin.AttachmentKeyTuple(slotidx, nameList[j]), attachmentList[j]);

            if (nameList[j] == slot.Data.AttachmentName)
            {
                useAttachment = attachmentList[j];
            }
        }
        slot.Attachment = useAttachment;
    }

    /// <summary>
    /// Collects the names into a list first and removes afterwards, so the dictionary is not
    /// changed while its keys are being read.
    /// </summary>
    void RemoveAllAttachmentForSlotId(int slotidx) { 
        List<string> nameList = new List<string>();
        _skeleton.Skin.FindNamesForSlot(slotidx, nameList);
        for (int j = 0; j < nameList.Count; ++j)
        {
            _skeleton.Skin.Attachments.Remove(new Skin.AttachmentKeyTuple(slotidx, nameList[j]));
        }
    }

    /// <summary>
    /// Scans every entry of the named skin and keeps those for slotIndex, adding names and
    /// attachments at matching positions. FindSkin returns null for an unknown name, and the next
    /// line then throws.
    /// </summary>
    private void LGetAttachment(int slotIndex, string skinName, List<string> nameList, List<Spine.Attachment> attachmentList)
    {
        Skin skin = _skeleton.Data.FindSkin(skinName);
        var SkinAttackments = skin.Attachments;

        nameList.Clear();
        attachmentList.Clear();

        foreach (var item in SkinAttackments)
        {
            if (item.Key.slotIndex == slotIndex) {
                nameList.Add(item.Key.name);
                attachmentList.Add(item.Value);
            }
        }
    }

    /// <summary>
    /// Must run once before any InitSetSkin call. A second call throws on the repeated slotDic
    /// keys.
    /// </summary>
    public static void InitSkinData() {
        earForHairList = new List<string>(new string[] {
            "EAR"
            });
        earForArmorList = new List<string>(new string[] {
            "HAIR_EAR"
            });
        mouthList = new List<string>(new string[] {
           "MOUTH 1"
            });

        slotDic.Add(EnumDefine.ENUM_SkinType.E_Hair,  new List<string>(new string[] {
                "HAIR_BACK", "HAIR_TOP", "HAIR", "BEARD", "HAIR_EAR"
            }));
        slotDic.Add(EnumDefine.ENUM_SkinType.E_Armor,  new List<string>(new string[] {
                "R_SHOULDER_CLOTH","R_UNDERARM_CLOTH", "R_UPPERARM_CLOTH", "R_HAND", "R_UNDERARM", "R_UPPERARM", "RING", 
                "Helmet", "MOUSE_COVER", "HEAD", "HELMET_BACK", 
                "TORSO_CLOTH_UP", "BELT", "TORSO_CLOTH", 
                "R_SHOE", "R_UPPERLEG_CLOTH", "R_UNDERLEG", "R_UPPERLEG", "L_SHOE", "L_UPPERLEG_CLOTH", "L_UNDERLEG", "L_UPPERLEG", 
                "TORSO_CLOTH_BACK", 
                "L_FINGERS", "L_SHOULDER_CLOTH", "L_UNDERARM_CLOTH", "L_HAND", "L_UNDERARM", "L_UPPERARM_CLOTH", "L_UPPERARM", 
                "CLOAK",
                "TORSO",
                "L_FOOT", "R_FOOT"
            }));
    }
}
