/// <summary>
/// Skill kinds returned by ISkill.SkillType: attacks 1 to 8, ReleaseBuff 9, Daojv_ items 10 to 14,
/// and Tech_ kinds 15 to 17.
/// </summary>
public enum SkillType
{
	None,
	MultipleMissleAttack = 1,
	SingleMissleAttack,
	MultipleLaserAttack,
	SingleLaserAttack,
	MultipleBulletAttack,
	SingleBulletAttack,
	MultipleMagneticAttack,
	SingleMagneticAttack,
	ReleaseBuff,
	Daojv_YiLiaoXiang,
	Daojv_YiLiaoGuangZhen,
	Daojv_YinXingLiChang,
	Daojv_WeiXiuXiang,
	Daojv_DianCiGanRaoQi,
	Tech_Rocket,
	Tech_Laser,
	Tech_SelfBullet
}
