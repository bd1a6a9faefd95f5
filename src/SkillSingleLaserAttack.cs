/*
 * Fires a volley of laser beams, one for each entry in the fire parameters' missile list, handling
 * each shot in its own coroutine step. Fire resets the rocket-tech shot count and starts beginFire
 * at index 0. Each step checks the shooter and IsCanFire, waits the per-shot cooldown and works
 * out a barrel position and target. It then loads the bullet, muzzle, wall-hit and tank-hit
 * resources, each load inside the previous one's callback. The innermost callback places a pooled
 * bullet carrying a LaserAttackBullet, may play the muzzle effect, plays the sound and starts the
 * step for the next index, so shots run one after another.
 */
using System.Collections;
using UnityEngine;

public class SkillSingleLaserAttack : SkillBase
{
	public override void Fire (FireParamInfo fireParamInfo)
	{
		base.Fire(fireParamInfo);
		ResetRocketTechShootNum();
		GameSystem.Instance.GameBaseController.StartCoroutine(beginFire (fireParamInfo, 0));
        
	}
	
	/// <summary>
	/// Handles the shot at fireIndex and chains to the next one. The shooter and IsCanFire are
	/// checked again on every step, so a volley stops partway if either fails later.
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
		// Once fireIndex reaches the list count nothing more is loaded or fired, which ends the
		// chain.
		if(fireIndex<fireParamInfo.MissileFireParamInfoList.Count)
		{
			// The cooldown is in milliseconds and is skipped before the first shot: a value of 250
			// waits 0.25 s before each shot from the second onward.
			if(skillTemplate.skill_shootCD_single>0&&fireIndex!=0)
			{
				yield return new WaitForSeconds(skillTemplate.skill_shootCD_single/1000f);
			}
			Vector3 fireTargetPos = Vector3.zero;
			Vector3 firePos = Vector3.zero;

			float attackDistance = fireUser.FighterStatus.UserPropsInfo.AttackDistance;
			// Barrel indices are 1-based, hence the minus one when picking the fire-position
			// transform.
			byte curFireBarrelIndex = GetFireBarrelIndex(fireIndex);
			Transform firePosTrans = fireUser.TransformFirePositionList[curFireBarrelIndex-1];
			// The default target is the point attackDistance ahead along the barrel's forward
			// axis, flattened to y = 0. A barrel at the origin facing +z with distance 30 gives
			// (0, 0, 30).
			Vector3 fireTargetV3 = firePosTrans.TransformPoint(0,0, attackDistance);
			fireTargetV3.y=0;
			firePos = firePosTrans.position;
			fireTargetPos = fireTargetV3;
			
			Net.Model.t_resource_skill_templete skillResTemplate = this.GetSkillResourceTemplate();
			
			GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.bullet_ID,null,(bool success, UnityEngine.Object bulletObj)=>
			{
				
				GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.gunpoint_effect,null,(bool suc, UnityEngine.Object fireEffectObj)=>
				{
					
					GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.hit_wall_effect,null,(bool suc3,UnityEngine.Object exploteEffectObj)=>{
						
						
						GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillResTemplate.hit_tank_effect,null,(bool suc4,UnityEngine.Object exploteOnTankEffectObj)=>
						{
			
							MissileFireParamInfo missileParamInfo = fireParamInfo.MissileFireParamInfoList[fireIndex];

							// A robot shooter aiming at a player targets that player's position at
							// height 2, and only the first shot turns the turret. If the player is
							// gone, the return also skips the fireIndex++ below, so the rest of
							// the volley is not fired.
							if(fireUser is RobotPlayerBattleController&&missileParamInfo.IsAimedUser)
							{
								UserBattleBaseInfo aimedUser = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(missileParamInfo.TrackedUserID);
								if(aimedUser==null)
								{
									Logger.Log("没找到要瞄准的robot:"+missileParamInfo.TrackedUserID);
									return;
								}
								fireTargetPos = aimedUser.PlayerContainer.position;
								fireTargetPos.y=2;
							
								Vector3 dir = aimedUser.PlayerContainer.position - fireUser.PlayerContainer.position;
								dir.y=2;
								if(fireIndex == 0)
								{
									fireUser.TankTurretContainer.rotation = Quaternion.LookRotation(dir);
								}
							}
							
							fireUser.PlayFireAnimation(curFireBarrelIndex);
							// A non-robot shooter's first shot takes its start and target from the
							// fire parameters; later shots keep the barrel-derived values.
							if(fireIndex == 0&&!(fireUser is RobotPlayerBattleController))
							{
								firePos = fireParamInfo.FirePos;
								fireTargetPos = fireParamInfo.FireTargetPos;
							}
		
							
							
							GameSystem.Instance.ObjectPoolManager.TakeObj(skillResTemplate.bullet_ID,(GameObject bullet)=>{
								bullet.transform.position = firePos; 
								bullet.transform.localScale = Vector3.one;
								bullet.transform.rotation = fireUser.TankTurretContainer.rotation;


								LaserAttackBullet laserAttackBullet = bullet.AddComponent<LaserAttackBullet>();

								laserAttackBullet.IsAttackValid = CheckIsAttackValid();
								laserAttackBullet.IsCommonSkillFire = IsCommonSkill;
								laserAttackBullet.FireUserID=UserID;

								laserAttackBullet.ShotID = fireParamInfo.ShotID;
								
								laserAttackBullet.FirePosition = firePos ;


								laserAttackBullet.FireTargetPosition = fireTargetPos;
								laserAttackBullet.FireDistance = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(UserID).FighterStatus.UserPropsInfo.AttackDistance;
								
								// Setting the parent keeps the world position just assigned, and
								// from then on the beam moves with the barrel.
								bullet.transform.parent = firePosTrans;
								
								
								bullet.gameObject.SetActive(true);

								laserAttackBullet.ExploteEffectResID = skillResTemplate.hit_wall_effect;
								laserAttackBullet.ExploteOnTankEffectResID = skillResTemplate.hit_tank_effect;

								// The muzzle effect needs the Fast quality level to be available
								// and, for the local player, the NormalAim mode as well; other
								// players' shots skip the aim check.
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
												
												// The borrowed effect is switched from auto-destroy
												// to AutoGiveBackPool before it plays.
												effectController.IsAutoDestroy = false;
												effectController.AutoGiveBackPool();
												
												effectController.Play();
											}
										}
									});
								}
								

								PlaySkillSound(firePos);
							});


							// This is started from the innermost callback, so the next shot's
							// cooldown begins only after this shot's resources have all loaded.
							fireIndex++;
							GameSystem.Instance.GameBaseController.StartCoroutine(beginFire (fireParamInfo,fireIndex));
					},true);
					},true);

				},true);
			},true);
		}

		// This coroutine ends after one fixed-update yield; each later shot runs in the coroutine
		// started above.
		yield return new WaitForFixedUpdate();
		
	}

}
