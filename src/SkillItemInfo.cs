using UnityEngine;
using Net.Model;


/// <summary>
/// 技能物品的信息
/// </summary>
public class SkillItemInfo : MonoBehaviour
{
		/// <summary>
		/// Skill template data held by this item.
		/// </summary>
		public t_tank_skill_templete SkillTemplate; //技能模版信息		
	
}
