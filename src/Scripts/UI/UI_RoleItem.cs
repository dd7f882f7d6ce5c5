/*
 * Shows one role entry. The name appears only after at least one kill of that role and is "???"
 * before that. The role's first model is taken from the pool and placed under modelRoot until
 * DisposeRoleItem returns it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_RoleItem : MonoBehaviour 
{
    public Text roleNameText;
    public Transform modelRoot;
    private Transform model;

    public void UpdateRoleItem(StaticData_RoleItem roleData)
    {
        RuntimeData_WorldData_KDData kdData = RuntimeDataManager.worldData.GetKDDataByRoleId(roleData.roleId);
        if (kdData.killCount > 0)
        {
            roleNameText.text = roleData.roleName;
        }
        else
        {
            roleNameText.text = "???";
        }


        model = ObjectPool.instance.GetObjectByResPath(roleData.modelResPath[0], true);
        model.SetParent(modelRoot);
    }

    public void DisposeRoleItem()
    {
        ObjectPool.instance.RecycleObject(model);
    }
}
