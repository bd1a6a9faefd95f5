/*
 * Fires a volley of missiles, one for each missile entry, each spawned from the barrel picked by
 * that entry's FireBarrelIndex percentage. Fire resets the rocket-tech shot count and starts
 * beginFire at index 0. Each step checks the shooter and IsCanFire, waits the cooldown and loads
 * the bullet, muzzle, wall-hit and tank-hit resources in nested callbacks. The innermost callback
 * configures a pooled MissileAttackBullet and starts the next step. Each entry's percentages also
 * choose the missile's trails, and the entry decides whether the missile homes on a live player,
 * flies to a dead player's spot or flies to a fixed point.
 */
using System.Collections;
using UnityEngine;

public class SkillSingleMissleAttack : SkillBase
{

	public override void Fire (FireParamInfo fireParamInfo)
	{
		base.Fire(fireParamInfo);

		ResetRocketTechShootNum();

		GameSystem.Instance.GameBaseController.StartCoroutine(beginFire (fireParamInfo, 0));
		
		
	}
	
	/// <summary>
	/// Handles the missile at fireIndex and chains to the next. A failed shooter lookup or
	/// IsCanFire check at any step stops the rest of the volley.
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

		Net.Model.t_tank_skill_templete skillTemplate = GetSkillTemplate();
		// When fireIndex reaches the list count no further loads start, which ends the chain.
		if(fireIndex<fireParamInfo.MissileFireParamInfoList.Count)
		{

			// The cooldown is in milliseconds and is not applied before the first missile: 300
			// waits 0.3 s.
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

							GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.hit_tank_effect,null,(bool suc4,UnityEngine.Object exploteOnTankEffectObj)=>
							{
								MissileFireParamInfo missileParamInfo = fireParamInfo.MissileFireParamInfoList[fireIndex];
								
								// The tracked player is looked up even for unaimed missiles. A
								// missing player aborts the shot only when the missile is aimed,
								// and that return skips the fireIndex++ below, ending the volley.
								UserBattleBaseInfo aimedUser = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(missileParamInfo.TrackedUserID);
								if(missileParamInfo.IsAimedUser&&aimedUser==null)
								{
									Logger.Log("没找到要瞄准的robot:"+missileParamInfo.TrackedUserID);
									return;
								}
								// The turret is turned only for another player's first aimed
								// missile. The direction is flattened to y = 0, so the rotation is
								// purely a yaw.
								if(fireIndex == 0&&!IsCurrentUser&&missileParamInfo.IsAimedUser)
								{
									Vector3 v3 = aimedUser.PlayerContainer.position - fireUser.PlayerContainer.position;
									v3.y=0;
									fireUser.TankTurretContainer.rotation = Quaternion.LookRotation(v3);
								}



								// FireBarrelIndex is a percentage mapped to a 1-based barrel: 50
								// with 4 barrels gives ceil(2.0) = 2. A value of 0 maps to the
								// first barrel.
								byte curFireBarrelIndex = (byte)Mathf.Max(1, Mathf.CeilToInt(missileParamInfo.FireBarrelIndex/100f*fireUser.TransformFirePositionList.Count));
								fireUser.PlayFireAnimation(curFireBarrelIndex);
							
								// The fire parameters' FirePos and FireTargetPos are not read
								// here; the start is the chosen barrel's position.
								Vector3 firePos = fireUser.TransformFirePositionList[curFireBarrelIndex-1].position;
							
	
								
								// The missile is deactivated while it is moved under
								// BulletContainer instead of the barrel, so it does not follow the
								// tank afterwards, and is then reactivated.
								GameSystem.Instance.ObjectPoolManager.BorrowObj(skillResTemplate.bullet_ID,(GameObject bullet)=>{
									bullet .SetActive(false);
									bullet.transform.parent = GameSystem.Instance.CurGameLevelInfo.BattleController.BulletContainer;
									bullet.transform.position = firePos; 
									bullet.transform.localScale = Vector3.one;
									bullet.transform.rotation = fireUser.TankTurretContainer.rotation;
									
									
									
									bullet.SetActive(true);
									
									MissileAttackBullet missileAttackBullet = bullet.AddComponent<MissileAttackBullet>();
									missileAttackBullet.IsAttackValid = CheckIsAttackValid();
									missileAttackBullet.IsCommonSkillFire = IsCommonSkill;

									missileAttackBullet.FireUserID=UserID;

									// The flight speed comes from the skill template's
									// skill_bullet_speed.
									missileAttackBullet.FireSpeed = skillTemplate.skill_bullet_speed;
									missileAttackBullet.ShotID = fireParamInfo.ShotID;
									
									missileAttackBullet.FirePosition = bullet.transform.position;
									
									// An EffectController on the bullet itself, if present, plays
									// with auto-destroy off. Unlike the muzzle effect, it is not
									// given AutoGiveBackPool here.
									EffectController missileEffectController = bullet.GetComponent<EffectController>();
									if(missileEffectController)
									{
										missileEffectController.IsAutoDestroy=false;
										missileEffectController.Play();
									}


									// The trail lists come from the GameObject stored on the
									// bullet under the MissileBulletTrailInfo game param.
									MissileTrailInfo missileTrailInfo = (bullet.transform.GetGameParam("MissileBulletTrailInfo") as GameObject).GetComponent<MissileTrailInfo>();
									
									int missileTrailHIndex = 0;
									if(missileTrailInfo.MissileVTrails.Count>0)
									{
										// MissileParam1 is a percentage over MissileVTrails mapped
										// to a 1-based pick: 60 with 3 trails gives ceil(1.8) = 2,
										// which is element 1. Each list is indexed only when it is
										// non-empty.
										missileTrailHIndex = Mathf.CeilToInt(missileParamInfo.MissileParam1/100f*missileTrailInfo.MissileVTrails.Count);
										missileAttackBullet.MissileVTrail = missileTrailInfo.MissileVTrails[missileTrailHIndex-1];
									}
									
									int missileTrailVIndex = 0;
									if(missileTrailInfo.MissileHTrails.Count>0)
									{
										// MissileParam2 picks from MissileHTrails in the same way:
										// 25 with 4 trails gives ceil(1.0) = 1, which is element
										// 0.
										missileTrailVIndex = Mathf.CeilToInt(missileParamInfo.MissileParam2/100f*missileTrailInfo.MissileHTrails.Count);
										missileAttackBullet.MissileHTrail = missileTrailInfo.MissileHTrails[missileTrailVIndex-1];
									}
									

									// An aimed missile homes on a live target. If the target is
									// dead it stops homing and flies at that player's position
									// with y set to -1. An unaimed missile instead uses the
									// AimedPos from its entry.
									if(missileParamInfo.IsAimedUser)
									{

										if(aimedUser.FighterStatus.IsLive)
										{
											missileAttackBullet.IsAimedUser = missileParamInfo.IsAimedUser;
											missileAttackBullet.AimedUser = aimedUser;
										}
										else
										{
											missileAttackBullet.IsAimedUser = false;
											missileAttackBullet.AimedUser = aimedUser;
											Vector3 aim = aimedUser.PlayerContainer.position;
											aim.y = -1;
											missileAttackBullet.AimedPos = aim;
										}
										
									}
									else
									{
										missileAttackBullet.IsAimedUser = missileParamInfo.IsAimedUser;
										missileAttackBullet.AimedUser = aimedUser;
										missileAttackBullet.AimedPos = missileParamInfo.AimedPos;
									}
									
									missileAttackBullet.ExploteEffectResID = skillResTemplate.hit_wall_effect;
									missileAttackBullet.ExploteOnTankEffectResID = skillResTemplate.hit_tank_effect;

			
									// The muzzle effect requires the Fast quality level and, for
									// the local player, the NormalAim mode.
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
												fireEffect.transform.parent = GameSystem.Instance.CurGameLevelInfo.BattleController.BulletContainer;
												fireEffect.transform.position = firePos;
												fireEffect.transform.localRotation = Quaternion.identity;
												fireEffect.transform.localScale = Vector3.one;
												// The muzzle effect faces a point 1000 units ahead
												// of the turret, not the missile's target.
												fireEffect.transform.LookAt(fireUser.TankTurretContainer.TransformPoint(Vector3.forward*1000));
												fireEffect.gameObject.SetActive(true);
												
												EffectController effectController = fireEffect.GetComponent<EffectController>();
												if(effectController)
												{
													
													effectController.IsAutoDestroy = false;
													effectController.AutoGiveBackPool();
													
													effectController.Play();
												}
											}
										});
									}
									

									PlaySkillSound(firePos);
								});
	
							// The next step starts from the innermost callback, after this
							// missile's resources have loaded.
							fireIndex++;
							GameSystem.Instance.GameBaseController.StartCoroutine(beginFire (fireParamInfo,fireIndex));
						},true);
						},true);
						
					},true);
										
				},true);
		}

		// This coroutine ends after one fixed-update yield; later missiles run in the coroutines
		// started above.
		yield return new WaitForFixedUpdate();
		
	}

}
