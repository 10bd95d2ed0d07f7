/*
 * Lists reservations with their checkins and clients and inserts new ones, each call using its own
 * DBContext.
 */
using ZenneLix.Entity;
using System.Collections.Generic;
using System.Linq;

namespace ZenneLix.ViewModels
{
    class ReservationViewModel : reservations
    {
        public int RoomCount;
        public string ClientName;
        public string ClientType;
        public static List<ReservationViewModel> getAll()
        {
            using (DBContext _ctx = new DBContext())
            {
                // The related checkins and clients are read as part of this query and copied into
                // each result, so they stay readable after the context is disposed.
                return _ctx.reservations.Include("checkins").Include("clients")
                    .Select(r => new ReservationViewModel()
                    {
                        id = r.id,
                        user_id = r.user_id,
                        client_id = r.client_id,
                        is_courtesy = r.is_courtesy,
                        is_imss = r.is_imss,
                        notes = r.notes,
                        created_at = r.created_at,
                        updated_at = r.updated_at,
                        checkins = r.checkins,
                        clients = r.clients
                    }).ToList();
            }
        }
        public static void nuevaReservacion(ReservationViewModel reservacion)
        {
            using (DBContext _ctx = new DBContext())
            {
                // Only user_id, client_id, is_courtesy and is_imss are copied; notes and the
                // timestamps stay at the new entity's defaults, and with no catch any database
                // error reaches the caller.
                reservations r = new reservations();
                r.user_id = reservacion.user_id;
                r.client_id = reservacion.client_id;
                r.is_courtesy = reservacion.is_courtesy;
                r.is_imss = reservacion.is_imss;

                _ctx.reservations.Add(r);
                _ctx.SaveChanges();
            }
        }
    }
}
