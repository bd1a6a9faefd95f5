/*
 * Skill contract combining identity, cooldown timing in milliseconds, cooldown event hooks, firing
 * and template lookup. CheckPublicCD takes another ISkill as its input.
 */
using System;

public interface ISkill
{
	long UserID { get; }

	int SkillID { get; }

	SkillType SkillType { get; }

	bool IsCommonSkill { get; }

	bool IsTrigPublicCD { get; }

	bool IsCurrentUser { get; set; }

	bool IsTechSkill { get; set; }

	float CurRemainCDMillisecconds { get; }

	float CurNeedCDTimeMillisecconds { get; }

	/// <summary>
	/// Cooldown hooks: OnBeginCD at the start, OnCDPercentChanged with a float, OnCDFinished at the
	/// end.
	/// </summary>
	Action OnCDFinished { get; set; }

	Action<float> OnCDPercentChanged { get; set; }

	Action OnBeginCD { get; set; }

	void InitSkill(Action onComple);

	void Fire(FireParamInfo fireParamInfo);

	void CheckSelfCD();

	float GetFinalSkillCDMillise();

	void CheckPublicCD(ISkill skill);

	void FixedUpdate();

	Net.Model.t_tank_skill_templete GetSkillTemplate();

	Net.Model.t_resource_skill_templete GetSkillResourceTemplate();

	void OnDead();

	int GetPublicCDMills();

	bool CheckIsAttackValid();

	void OnUserRelive();

	bool IsCanFire(FireParamInfo fireParamInfo);
}
