/*
 * Merges one activity-notice template into the shared base-data list by id. If an entry with that
 * id exists, it is replaced in place. Otherwise the item is appended with Combine, and the result
 * is assigned back to the list field. GameBaseDataManager reaches it through the static Instance
 * field and never passes null.
 */
using DAO;
using Net.Model;
using System;

namespace DAO
{
    public class t_activity_noticeDao : DAO<t_activity_notice_templete>
    {
        public static t_activity_noticeDao Instance = new t_activity_noticeDao();

        public override void Update(t_activity_notice_templete t)
        {
            //修改现有库中item
            t_activity_notice_templete tTemplete = GameSystem.Instance.ResourseManager.BaseData.t_activity_notice_templete_List.Find(p => p.id == t.id);
            if (tTemplete != null)
            {
                // IndexOf finds the same object that Find returned, so only that matched entry is
                // replaced.
                int index = GameSystem.Instance.ResourseManager.BaseData.t_activity_notice_templete_List.IndexOf(tTemplete);
                GameSystem.Instance.ResourseManager.BaseData.t_activity_notice_templete_List[index] = t;
            }
            else
            {
                GameSystem.Instance.ResourseManager.BaseData.t_activity_notice_templete_List = GameSystem.Instance.ResourseManager.BaseData.t_activity_notice_templete_List.Combine(new t_activity_notice_templete[] { t });
            }

            base.Update(t);
        }
    }
}
