/// <summary>
/// Guide event codes grouped by numeric band: 1 to 15 general steps, 20 to 22 quick start, 30 to 40
/// component, 42 to 46 skill, 50 to 56 DaoJv, 60 to 63 chip store, 70 to 76 KeJi, 80 to 84 team, 90
/// to 102 ClickBegionBattle through HuiTuijian, 120 to 124 map and battle, 140 to 165 chip system
/// in steps of five, and 180 and 185 match mode. Numbers between these have no member.
/// </summary>
public enum NewbieGuideLog
{
	None,
	Continue = 1,
	Skip,
	RotateTurren,
	MoveTank,
	AttackDistance,
	Attack,
	UsePropAndSkill,
	OperationMode,
	KillTank,
	RegisterName,
	Rewrad,
	EquipmentProps,
	Combat,
	Compontent,
	KeJi,
	QuickStartBegin = 20,
	QuickStartClick,
	QuickStartEnterBattle,
	ClickCompontent = 30,
	SkipCompontent,
	ContinueCompontent,
	ShaoHouShengJi,
	GoldBuy,
	DiamondBuy = 36,
	RewardCompontent = 38,
	CompontentGoBack = 40,
	GuideSkillContinue = 42,
	GuideSkillSkip,
	GuideSkillEnter,
	GuideSkillGoldUpgrade,
	GuideSkillDiamondUpgrade,
	ClickDaoJv = 50,
	SkipDaoJv,
	ContinueDaoJv,
	EquipmentDaoJv = 54,
	DaoJvGoback = 56,
	GuideChipStoreContinue = 60,
	GuideChipStoreSkip,
	GuideChipStoreEnter,
	GuideChipStoreBuyOnce,
	ClickKeJi = 70,
	SkipKeJi,
	ContinueKeJi,
	EquipmentKeJi = 74,
	KeJiGoBack = 76,
	ClickTeam = 80,
	SkipTeam,
	ContinueTeam,
	TeamBeginMatch,
	TeamGoBack,
	ClickBegionBattle = 90,
	TeamJingDian = 92,
	SuiJiJingDian,
	HunZhan = 95,
	TeamTianTi = 97,
	SuiJiTianTi,
	SelectModelGoBack = 100,
	HuiTuijian = 102,
	EnterMap = 120,
	BattleingGoBack = 122,
	BattleJieSuan = 124,
	GuideChipSystemContinue = 140,
	GuideChipSystemSkip = 145,
	GuideChipSystemEnter = 150,
	GuideChipSystemClickChipSlot = 155,
	GuideChipSystemSelectChip = 160,
	GuideChipSystemClickEquip = 165,
	GuideMatchModeClick = 180,
	GuideMatchModeContinue = 185
}
