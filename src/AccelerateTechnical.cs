using System.Collections.Generic;
using Net.Model;
using UnityEngine;

/// <summary>
/// The accelerate add-on: a flow light running over the tank's own materials. TankBuilder loads
/// its flow-light texture and mask and clears every tank's flow light to black; InitTech puts this
/// add-on's pair into the tank materials' "_FlowLightting" and "_LightMask" slots.
/// </summary>
public class AccelerateTechnical : TechnologyBaseInfo
{
    public override void InitTech()
    {
        base.InitTech();
        t_skin_templete techTemplate = GetTechTemplate();
        if (techTemplate == null || !PlayerTank)
        {
            return;
        }

        Transform tank = PlayerTank;
        WWWResourceManager resourceManager = GameSystem.Instance.ResourseManager.WWWResourceManager;
        resourceManager.LoadResource(techTemplate.GetFlowLightResID(), null, (bool isLightLoaded, Object flowLight) =>
        {
            resourceManager.LoadResource(techTemplate.GetFlowLightMaskID(), null, (bool isMaskLoaded, Object lightMask) =>
            {
                // The tank may have been rebuilt or removed while the textures loaded.
                if (isLightLoaded && isMaskLoaded && tank && this)
                {
                    List<Material> tankMatList = TankBuilder.GetTankMatList(tank);
                    foreach (Material mat in tankMatList)
                    {
                        mat.SetTexture("_FlowLightting", flowLight as Texture);
                        mat.SetTexture("_LightMask", lightMask as Texture);
                    }
                }
            });
        });
    }
}
