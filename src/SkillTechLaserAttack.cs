/*
 * Fires laser beams from the barrels of the rocket technology tied to this skill, with every beam
 * aimed at one player. For the local player, Fire(long) builds the fire parameters: a new shot ID
 * and skill_attack_num entries aimed at the given player. Each entry carries a barrel percentage
 * taken from the cursor _curFirePosIndex, which advances and wraps per entry and persists between
 * calls. Fire(FireParamInfo) then starts beginFire at index 0. That coroutine waits the cooldown,
 * loads four resources in nested callbacks and spawns one pooled LaserAttackBullet per entry
 * before starting the next step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillTechLaserAttack : SkillBase
{
	
	/// <summary>
	/// This is the entry point for a volley whose parameters are already built; no rocket-tech shot
	/// count reset happens here.
	/// </summary>
	public override void Fire (FireParamInfo fireParamInfo)
	{
		base.Fire(fireParamInfo);
		
		GameSystem.Instance.GameBaseController.StartCoroutine(beginFire (fireParamInfo, 0));
		
	}
	
	/// <summary>
	/// Barrel cursor into the rocket technology's fire-position list. It starts at 0 and wraps
	/// through getNextFirePosIndex. Being a float, it makes the percentage division in Fire(long)
	/// floating point.
	/// </summary>
	private float _curFirePosIndex;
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
		if(fireIndex<fireParamInfo.MissileFireParamInfoList.Count)
		{

			if(skillTemplate.skill_shootCD_single>0&&fireIndex!=0)
			{
				// The cooldown is in milliseconds and applies only from the second beam on: 200
				// waits 0.2 s.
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


								// The rocket technology is fetched again on each step, so its
								// barrel list is read at fire time.
								RocketTechnical rocketTechnical = getRocketTech();
								
								
								MissileFireParamInfo missileParamInfo = fireParamInfo.MissileFireParamInfoList[fireIndex];

								UserBattleBaseInfo aimedUser = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(missileParamInfo.TrackedUserID);
								// Every beam needs the tracked player. If the player is missing,
								// the return skips the fireIndex++ below and ends the volley.
								if(aimedUser==null)
								{
									Logger.Log("没找到要瞄准的robot:"+missileParamInfo.TrackedUserID);
									return;
								}

								// The percentage over the rocket technology's barrels is mapped to
								// a 1-based index: 50 with 4 barrels gives 2, which is element 1,
								// and 0 maps to the first barrel.
								byte curFireBarrelIndex = (byte)Mathf.Max(1, Mathf.CeilToInt(missileParamInfo.FireBarrelIndex/100f*rocketTechnical.TransformFirePositionList.Count));
								
								
								
								Transform firePosTrans = rocketTechnical.TransformFirePositionList[curFireBarrelIndex-1];
								
								Vector3 firePos = firePosTrans.position;
							
								
								GameSystem.Instance.ObjectPoolManager.TakeObj(skillResTemplate.bullet_ID,(GameObject bullet)=>{
									// The bullet is deactivated while it is repositioned and
									// turned to the turret's rotation, then reactivated.
									bullet .SetActive(false);
									bullet.transform.position = firePos; 
									bullet.transform.localScale = Vector3.one;
									bullet.transform.rotation = fireUser.TankTurretContainer.rotation;
									
									
									
									bullet.SetActive(true);
		
									
									LaserAttackBullet laserAttackBullet = bullet.AddComponent<LaserAttackBullet>();
									laserAttackBullet.IsAttackValid = CheckIsAttackValid();
									laserAttackBullet.IsCommonSkillFire = IsCommonSkill;

									laserAttackBullet.FireUserID=UserID;

									laserAttackBullet.ShotID = fireParamInfo.ShotID;
									
									laserAttackBullet.FirePosition = bullet.transform.position ;
									laserAttackBullet.AimedUser = aimedUser;
									float distance = Vector3.Distance(laserAttackBullet.FirePosition,laserAttackBullet.AimedUser.PlayerContainer.position);
									float attack = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(UserID).FighterStatus.UserPropsInfo.AttackDistance;

									// The beam length is twice the distance to the target, capped
									// at the attack distance: distance 12 with attack 30 gives 24,
									// while distance 20 gives 30.
									laserAttackBullet.FireDistance = distance*2>attack?attack:distance*2f;
									

									// Parenting keeps the world position and makes the beam follow
									// the rocket barrel.
									bullet.transform.parent = firePosTrans;

									laserAttackBullet.ExploteEffectResID = skillResTemplate.hit_wall_effect;
									laserAttackBullet.ExploteOnTankEffectResID = skillResTemplate.hit_tank_effect;



									
									
									// Only the quality setting gates the muzzle effect here, with
									// no aim-mode check. The effect faces 1000 units ahead of the
									// turret.
									bool isQualityAvailable = GameSystem.Instance.UserSettingManager.CheckQualityAvailable(GameQualityLevel.Fast);
										
										if(isQualityAvailable)
										{
											GameSystem.Instance.ObjectPoolManager.BorrowObj(skillResTemplate.gunpoint_effect,(GameObject fireEffect)=>{
												if(fireEffect)
												{
													fireEffect.transform.parent = firePosTrans;
													fireEffect.transform.position = firePos;
													fireEffect.transform.localRotation = Quaternion.identity;
													fireEffect.transform.localScale = Vector3.one;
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
							// The next beam is scheduled from the innermost callback, after this
							// one's resources have loaded.
							fireIndex++;
							GameSystem.Instance.GameBaseController.StartCoroutine(beginFire (fireParamInfo,fireIndex));
						},true);
						},true);
						
					},true);	
				
			
			
			},true);
		}

		// This step ends after one fixed-update yield; later beams run in the coroutines started
		// above.
		yield return new WaitForFixedUpdate();
		
	}
	/// <summary>
	/// Returns the first entry in the shooter's technology list whose template skin_skill equals
	/// this SkillID, if that entry is a RocketTechnical. Otherwise, including when nothing matches,
	/// it returns null.
	/// </summary>
	private RocketTechnical getRocketTech()
	{
		RocketTechnical result = null;

		
		UserBattleBaseInfo userBase = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(UserID);


		TechnologyBaseInfo techbase = userBase.TechnologyList.Find((TechnologyBaseInfo p)=>
		{
			return p.GetTechTemplate().skin_skill == SkillID;
		});
		
		if(techbase is RocketTechnical)
		{
			result = techbase as RocketTechnical;
		}

		return result;

	}

	public override void Fire (long aimedUser)
	{

		// Only the local player builds parameters here; for anyone else this override does
		// nothing.
		if(IsCurrentUser)
		{

			RocketTechnical rocketTechnical = getRocketTech();
			// Without a matching rocket technology no volley starts, but base.Fire still runs
			// below.
			if(rocketTechnical != null)
			{

				Net.Model.t_tank_skill_templete skillTemplate = GetSkillTemplate();
				FireParamInfo fireParamInfo = new FireParamInfo();
	
			
				fireParamInfo.ShotID = Guid.NewGuid().ToString();
				fireParamInfo.FireSkill = SkillID;
				
				
				
				// The shot's start and target come from the barrel under the cursor. beginFire in
				// this class does not read them and works from each entry's barrel percentage
				// instead.
				Transform trans = rocketTechnical.TransformFirePositionList[(int)_curFirePosIndex];
				
				fireParamInfo.FirePos = trans.position;
				fireParamInfo.FireTargetPos = GetFireTargetPostion(trans.position,trans.forward);
				
				
				
				fireParamInfo.MissileFireParamInfoList = new List<MissileFireParamInfo>();
				for(int i=0;i<skillTemplate.skill_attack_num;i++)
				{
					MissileFireParamInfo missileFireParamInfo = new MissileFireParamInfo();
					missileFireParamInfo.IsAimedUser = true;
					missileFireParamInfo.TrackedUserID = aimedUser;
					// The cursor is turned into a 1-based percentage that beginFire maps back to
					// the same barrel. Cursor 1 of 4 gives 2/4*100 = 50, and ceil(0.5*4) = 2
					// selects element 1. Cursor 0 of 3 gives 33, and ceil(0.99) = 1 selects
					// element 0.
					missileFireParamInfo.FireBarrelIndex = (byte)((_curFirePosIndex+1)/rocketTechnical.TransformFirePositionList.Count*100);
					
					fireParamInfo.MissileFireParamInfoList.Add(missileFireParamInfo);
					
					// The cursor advances for each entry, so consecutive beams cycle through the
					// barrels and the next call continues where this one stopped.
					_curFirePosIndex = getNextFirePosIndex(_curFirePosIndex,rocketTechnical);
				}

				
				// This starts the coroutine chain through the FireParamInfo override above.
				Fire(fireParamInfo);
			}

			base.Fire(aimedUser);

		}
	
	}
	/// <summary>
	/// Advances the cursor by one and wraps it to 0 at the list count: with 3 barrels it goes 0, 1,
	/// 2, 0.
	/// </summary>
	private float getNextFirePosIndex(float curFirePosIndex,RocketTechnical rocketTechnical)
	{
		float nextFirePosIndex = curFirePosIndex;
		
		nextFirePosIndex += 1;
		
		if(nextFirePosIndex>=rocketTechnical.TransformFirePositionList.Count)
		{
			nextFirePosIndex = 0;
		}
		
		
		return nextFirePosIndex;
	}
}
