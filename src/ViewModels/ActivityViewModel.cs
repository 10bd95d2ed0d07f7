/*
 * Queries activity log rows created within a range of whole calendar days, eager-loads each row's
 * users, and copies the fields into view-model objects sorted newest first.
 */
using ZenneLix.Entity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenneLix.ViewModels
{
    public class ActivityViewModel : Entity.activitylogs
    {
        public static List<ActivityViewModel> filterByDate(DateTime starts, DateTime ends)
        {
            DateTime fromDate = new DateTime(starts.Year, starts.Month, starts.Day);
            // Times of day are dropped, and the end moves to the next midnight and is compared
            // with <, so the whole end day counts; e.g. ends 5 Mar 14:30 gives toDate 6 Mar 00:00.
            DateTime toDate = new DateTime(ends.Year, ends.Month, ends.Day).AddDays(1);

            using (DBContext db = new DBContext()) {
             return db.activitylogs.Include("users").Where(a => a.created_at >= fromDate && a.created_at < toDate)
                      .Select(a => new ActivityViewModel
                      {
                          id = a.id,
                          user_id = a.user_id,
                          type = a.type,
                          description = a.description,
                          created_at = a.created_at,
                          users = a.users
                      }).OrderByDescending(a => a.created_at).ToList();
            }
        }
    }

}
