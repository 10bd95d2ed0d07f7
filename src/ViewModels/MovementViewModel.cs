/*
 * Queries and records movement rows, each static method opening and disposing its own DBContext.
 * The listing methods return MovementViewModel copies newest first, and the date and type filters
 * also carry user_id, checkin_id and the related users. save only inserts and never updates.
 */
using ZenneLix.Entity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenneLix.ViewModels
{
    public class MovementViewModel : movements
    {
        public static List<MovementViewModel> getAll()
        {
            using (DBContext _ctx = new DBContext())
            {
                // Only id, type, description, amount and created_at are copied here, so user_id,
                // checkin_id and users stay at their defaults even though users is included.
                return _ctx.movements
                    .Include("users")
                    .Select(
                        m => new MovementViewModel
                        {
                            id = m.id,
                            type = m.type,
                            description = m.description,
                            amount = m.amount,
                            created_at = m.created_at
                        }
                    ).OrderByDescending(m => m.created_at).ToList();
            }
        }
        public static List<MovementViewModel> filterByDate(DateTime starts, DateTime ends)
        {
            // Both bounds drop their time of day: a start at 15:30 becomes midnight of that day,
            // and the end becomes midnight of the following day, so passing the same day twice
            // returns that whole day.
            DateTime fromDate = new DateTime(starts.Year, starts.Month, starts.Day);
            DateTime toDate = new DateTime(ends.Year, ends.Month, ends.Day).AddDays(1);
            using (DBContext _ctx = new DBContext())
            {
                // The upper bound is exclusive, so a movement stamped at midnight after the end day
                // belongs to the next day only.
                return _ctx.movements.Include("users").
                    Where(m => m.created_at >= fromDate && m.created_at < toDate).
                    Select(
                        m => new MovementViewModel
                        {
                            id = m.id,
                            user_id = m.user_id,
                            checkin_id = m.checkin_id,
                            type = m.type,
                            description = m.description,
                            amount = m.amount,
                            created_at = m.created_at,
                            users = m.users
                        }
                    ).OrderByDescending(m => m.created_at).ToList();
            }
        }
        public static List<MovementViewModel> getByType(string type)
        {
            using (DBContext _ctx = new DBContext())
            {
                // The type filter is an exact equality test, and results are ordered newest first
                // like the other lists.
                return _ctx.movements.Include("users").
                    Where(m => m.type == type).
                    Select(
                        m => new MovementViewModel
                        {
                            id = m.id,
                            user_id = m.user_id,
                            checkin_id = m.checkin_id,
                            type = m.type,
                            description = m.description,
                            amount = m.amount,
                            created_at = m.created_at,
                            users = m.users
                        }
                    ).OrderByDescending(m => m.created_at).ToList();
            }
        }
        public static bool save(MovementViewModel movimiento)
        {
            try
            {
                using (DBContext _ctx = new DBContext())
                {   
                    // Only user_id, checkin_id, type, description and amount are copied, so id and
                    // created_at are not taken from the view model.
                    movements _movimiento = new movements()
                    {
                        user_id = movimiento.user_id,
                        checkin_id = movimiento.checkin_id == 0 ? (long?)1 : movimiento.checkin_id,
                        type = movimiento.type,
                        description = movimiento.description,
                        amount = movimiento.amount
                    };
                    _ctx.movements.Add(_movimiento);
                    // Any failure while building, adding or saving the row is caught below and
                    // reported only as a false return.
                    _ctx.SaveChanges();
                }
            }
            catch { 
                return false;
            }
            return true;
        }
    }
}
