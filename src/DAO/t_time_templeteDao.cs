/*
 * Merges one time template into the shared base-data list by id. If an entry with that id exists,
 * it is replaced in place. Otherwise the item is appended with Combine, and the result is
 * reassigned to the list field. It is reached through the static Instance field, and t must not be
 * null because t.id is read.
 */
using DAO;
using Net.Model;
using System;

namespace DAO
{
    public class t_time_templeteDao : DAO<t_time_templete>
    {
        public static t_time_templeteDao Instance = new t_time_templeteDao();

        public override void Update(t_time_templete t)
        {
            //修改现有库中item
            t_time_templete tTemplete = GameSystem.Instance.ResourseManager.BaseData.t_time_templete_List.Find(p => p.id == t.id);
            if (tTemplete != null)
            {
                // The index of the object Find returned, so only that matched entry is
                // overwritten.
                int index = GameSystem.Instance.ResourseManager.BaseData.t_time_templete_List.IndexOf(tTemplete);
                GameSystem.Instance.ResourseManager.BaseData.t_time_templete_List[index] = t;
            }
            else
            {
                GameSystem.Instance.ResourseManager.BaseData.t_time_templete_List = GameSystem.Instance.ResourseManager.BaseData.t_time_templete_List.Combine(new t_time_templete[] { t });
            }
            base.Update(t);
        }
    }
}
