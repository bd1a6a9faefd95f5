using UnityEngine;
using Net.Model;


/// <summary>
/// 释放Buff
/// </summary>
public class SkillReleaseBuff : SkillBase {
    public SkillReleaseBuff() {
    }

    /// <summary>
    /// 发射
    /// </summary>
    /// <param name="fireParamInfo">发射参数</param>
    public override void Fire(FireParamInfo fireParamInfo) {
        // A buff skill fires no projectile; it only plays its sound at the server-given FirePos.
        base.Fire(fireParamInfo);
        PlaySkillSound(fireParamInfo.FirePos);
    }
}
