/*
 * Fires a volley of magnetic shots, one for each missile entry, chained one after another. Fire
 * resets the rocket-tech shot count and starts beginFire at index 0. Each step waits its cooldown
 * and loads the bullet, muzzle, wall-hit and tank-hit resources in nested callbacks. It then
 * spawns one pooled bullet with a MagneticAttackBullet and starts the next step. Only the first
 * shot looks up the aimed player, turns the turret and hands that player to its bullet; later
 * shots carry a null AimedUser.
 */
using System.Collections;
using UnityEngine;

public class SkillSingleMagneticAttack : SkillBase
{

	public override void Fire (FireParamInfo fireParamInfo)
	{	
		base.Fire(fireParamInfo);
		ResetRocketTechShootNum();
		GameSystem.Instance.GameBaseController.StartCoroutine(beginFire (fireParamInfo, 0));
		
	}
	
	/// <summary>
	/// Handles one shot and schedules the next. The shooter and IsCanFire are checked again on each
	/// step, so a failure midway stops the remaining shots.
	/// </summary>
	private IEnumerator beginFire (FireParamInfo fireParamInfo, byte fireIndex)
	{
		UserBattleBaseInfo fireUser = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(UserID);
		if(fireUser == null)
		{
			yield break;
		}

		if(!IsCanFire(fireParamInfo))
		{
			yield break;
		}

		// The default start is the barrel position and the default target is the point
		// attackDistance ahead of it at y = 0; both may be replaced below.
		Vector3 fireTargetPos = Vector3.zero;
		Vector3 firePos = Vector3.zero;

		float attackDistance = fireUser.FighterStatus.UserPropsInfo.AttackDistance;
		byte curFireBarrelIndex = GetFireBarrelIndex(fireIndex);

		// Barrel indices are 1-based, so the list is read at one less.
		Transform firePosTrans = fireUser.TransformFirePositionList[curFireBarrelIndex-1];
		Vector3 fireTargetV3 = firePosTrans.TransformPoint(0,0, attackDistance);
		fireTargetV3.y=0;
		firePos = firePosTrans.position;
		fireTargetPos = fireTargetV3;
		
		Net.Model.t_tank_skill_templete skillTemplate = GetSkillTemplate();

		if(fireIndex<fireParamInfo.MissileFireParamInfoList.Count)
		{

			// The cooldown is in milliseconds and applies only from the second shot on: 500 waits
			// 0.5 s.
			if(skillTemplate.skill_shootCD_single>0&&fireIndex!=0)
			{
				yield return new WaitForSeconds(skillTemplate.skill_shootCD_single/1000f);
			}
		
			Net.Model.t_resource_skill_templete skillResTemplate = this.GetSkillResourceTemplate();
			
			GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.bullet_ID,null,(bool success, UnityEngine.Object bulletObj)=>
			{
				

				GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.gunpoint_effect,null,(bool suc, UnityEngine.Object fireEffectObj)=>
				{
					
				
					GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.hit_wall_effect,null,(bool suc3,UnityEngine.Object exploteEffectObj)=>{
						
					
						GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.hit_tank_effect,null,(bool suc4,UnityEngine.Object exploteOnTankEffectObj)=>{

							MissileFireParamInfo missileParamInfo = fireParamInfo.MissileFireParamInfoList[fireIndex];

							UserBattleBaseInfo aimedUser = null;
							// Aiming happens only on the first shot. The turret faces the aimed
							// player along the full 3D direction, and the target becomes that
							// player's position. If the player is missing, the return skips the
							// fireIndex++ below and ends the volley.
							if(fireIndex == 0&&missileParamInfo.IsAimedUser)
							{
								aimedUser = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(missileParamInfo.TrackedUserID);
								if(aimedUser!=null)
								{
									Vector3 dir = aimedUser.PlayerContainer.position - fireUser.PlayerContainer.position;

									fireUser.TankTurretContainer.rotation = Quaternion.LookRotation(dir);
									fireTargetPos = aimedUser.PlayerContainer.position;
								}
								else
								{
									Logger.Log("没找到要瞄准的robot:"+missileParamInfo.TrackedUserID);
									return;
								}

							}
							
							fireUser.PlayFireAnimation(curFireBarrelIndex);
							// A non-robot shooter's first shot then takes its start and target
							// from the fire parameters, replacing the aimed position set above,
							// while the turret rotation and aimedUser stay.
							if(fireIndex == 0&&!(fireUser is RobotPlayerBattleController))
							{
								firePos = fireParamInfo.FirePos;
								fireTargetPos = fireParamInfo.FireTargetPos;
							}
							
							GameSystem.Instance.ObjectPoolManager.TakeObj(skillResTemplate.bullet_ID,(GameObject bullet)=>{
								bullet.transform.position = firePos; 
								bullet.transform.localScale = Vector3.one;
								bullet.transform.rotation = fireUser.TankTurretContainer.rotation;
								
												
								bullet.gameObject.SetActive(true);


								
								MagneticAttackBullet magneticAttackBullet = bullet.AddComponent<MagneticAttackBullet>();

								magneticAttackBullet.IsAttackValid = CheckIsAttackValid();
								magneticAttackBullet.IsCommonSkillFire = IsCommonSkill;

								magneticAttackBullet.FireUserID=UserID;
								// This is null on every shot after the first, because aimedUser is
								// looked up only when fireIndex is 0.
								magneticAttackBullet.AimedUser = aimedUser;

					
								magneticAttackBullet.ShotID = fireParamInfo.ShotID;
								
								magneticAttackBullet.FirePosition = firePos;
								magneticAttackBullet.FireTargetPosition = fireTargetPos;

								magneticAttackBullet.FireDistance = fireUser.FighterStatus.UserPropsInfo.AttackDistance;

								// Assigning the parent keeps the world position set earlier, and
								// the bullet then follows the barrel.
								bullet.transform.parent = firePosTrans;
								
								magneticAttackBullet.ExploteEffectResID = skillResTemplate.hit_wall_effect;
								magneticAttackBullet.ExploteOnTankEffectResID = skillResTemplate.hit_tank_effect;


								// The muzzle effect needs the Fast quality level and, for the
								// local player, the NormalAim mode.
								bool isQualityAvailable = GameSystem.Instance.UserSettingManager.CheckQualityAvailable(GameQualityLevel.Fast);
									
								if(isQualityAvailable&&fireUser.FighterStatus.IsCurrentPlayer)
								{
									isQualityAvailable = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAimController.CurrentAimMode==AimMode.NormalAim;
								}

								if(isQualityAvailable)
								{
									GameSystem.Instance.ObjectPoolManager.BorrowObj(skillResTemplate.gunpoint_effect,(GameObject fireEffect)=>{
										if(fireEffect)
										{
											fireEffect.transform.parent = firePosTrans;
											fireEffect.transform.position = firePos;
											fireEffect.transform.localRotation = Quaternion.identity;
											fireEffect.transform.localScale = Vector3.one;
											fireEffect.transform.LookAt(fireTargetPos);
											fireEffect.gameObject.SetActive(true);
											
											EffectController effectController = fireEffect.GetComponent<EffectController>();
											if(effectController)
											{
												
												// Auto-destroy is turned off and AutoGiveBackPool is
												// called before the effect plays.
												effectController.IsAutoDestroy = false;
												effectController.AutoGiveBackPool();
												
												effectController.Play();
											}
										}
									});
								}
								

								PlaySkillSound(firePos);
							});

							// The next step starts only from the innermost load callback, so its
							// cooldown counts from when this shot's resources are ready.
							fireIndex++;
							GameSystem.Instance.GameBaseController.StartCoroutine(beginFire (fireParamInfo,fireIndex));
						},true);

					},true);
					

					
				},true);
									
			},true);
		}

		// This step finishes after one fixed-update yield; the next shot runs in its own
		// coroutine.
		yield return new WaitForFixedUpdate();
	}
}
