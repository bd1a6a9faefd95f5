/*
 * Looks up tank templates in the shared base data held by GameSystem.Instance.ResourseManager and
 * passes incoming activity-notice and time templates to the singleton DAOs that merge them into
 * that data. GetTankBaseTemplate builds on GetPlayerTankTemplate. The UpdateDataTemplate overloads
 * drop null items before any DAO is reached, which the DAOs depend on because they read the item's
 * id.
 */
using Net.Model;
using DAO;

namespace DAO
{
    public class GameBaseDataManager
    {
        public GameBaseDataManager()
        {
        }

        public t_player_tank_templete GetPlayerTankTemplate(int tankTemplateID)
        {
            // Matches on id; GetTankBaseTemplate checks this result for null before going further.
            return GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p => p.id == tankTemplateID);
        }

        public t_tank_base_templete GetTankBaseTemplate(int tankTemplateID)
        {
            t_tank_base_templete result = null;
            t_player_tank_templete playerTankTemplate = GetPlayerTankTemplate(tankTemplateID);
            // When no player template has this id, the method returns null instead of calling
            // GetTankBaseTemplate.
            if (playerTankTemplate != null)
            {
                t_tank_base_templete tankBaseTemplate = playerTankTemplate.GetTankBaseTemplate();
                result = tankBaseTemplate;
            }
            return result;
        }

        public void UpdateDataTemplate(t_activity_notice_templete dataItem)
        {
            //添加到现有库中
            if (dataItem != null)
            {
                t_activity_noticeDao.Instance.Update(dataItem);
            }
        }

        public void UpdateDataTemplate(t_time_templete dataItem)
        {
            //添加到现有库中
            if (dataItem != null)
            {
                t_time_templeteDao.Instance.Update(dataItem);
            }
        }
    }
}
