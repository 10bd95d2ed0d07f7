/*
 * Builds the list of today's check-outs, one row per reservation. Check-ins are joined to their
 * reservations and then to clients, kept only when ends_at falls on today's date, and grouped by
 * reservation. Each group becomes a view model that carries the first row's details and the number
 * of check-ins in the group. Each call opens and disposes its own database context.
 */
using ZenneLix.Entity;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace ZenneLix.ViewModels
{
    public class CheckOutViewModel
    {
        public decimal CheckInId { get; set; }
        public decimal ReservationId { get; set; }
        public DateTime StartsAt { get; set; }
        public DateTime EndsAt { get; set; }
        public decimal ClientId { get; set; }
        public string ClientName { get; set; }
        /// <summary>
        /// Either "IMSS" when the reservation's is_imss is 1, or "TURISTA" for any other value.
        /// </summary>
        public string ClientType { get; set; }
        public bool IsCourtesy { get; set; }
        /// <summary>
        /// Number of check-in rows grouped under the reservation, counting only rows whose
        /// ReservationId is above zero.
        /// </summary>
        public int RoomCount { get; set; }

        public static List<CheckOutViewModel> GetGroupedCheckOuts()
        {
            // ToList runs the query inside this block; a query returned unmaterialised would
            // execute after the context is disposed and fail.
            using (var context = new DBContext())
            {
                // Built from the date parts only, so any time of day is dropped. The filter below
                // takes every ends_at from today's midnight up to tomorrow's, whatever its time.
                DateTime todaysDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day);
                // Exclusive upper bound: an ends_at of exactly midnight tonight counts as
                // tomorrow's check-out.
                DateTime tomorrow = todaysDate.AddDays(1);

                // Both joins are inner joins, so check-ins without a matching reservation or
                // client are dropped. Example: a reservation with three check-ins ending today
                // gives one row with RoomCount 3. CheckInId, StartsAt and EndsAt come from
                // whichever row the group yields first, since nothing orders it.
                var checkoutsToday = (from checkin in context.checkins
                                      join reservation in context.reservations
                                      on checkin.reservation_id equals reservation.id
                                      select new {StartAt = checkin.starts_at, EndsAt = checkin.ends_at, ReservationId = reservation.id,
                                      IsCourtesy = reservation.is_courtesy, ClientId = reservation.client_id, ClientType = reservation.is_imss,
                                      CheckInId = checkin.id })
                        .Join(context.clients,
                        result => result.ClientId,
                        client => client.id,
                        (result, client) => new
                        {
                            StartsAt = result.StartAt,
                            EndsAt = result.EndsAt, 
                            ReservationId = result.ReservationId,
                            ClientName = client.name,
                            ClientId = client.id,
                            IsCourtesy = result.IsCourtesy,
                            ClientType = result.ClientType,
                            CheckInId = result.CheckInId
                        })
                        .Where(x => x.EndsAt >= todaysDate && x.EndsAt < tomorrow)
                        .GroupBy(t => new { t.ReservationId })
                        .Select(x => new CheckOutViewModel()
                        {
                            CheckInId = x.FirstOrDefault().CheckInId,
                            ReservationId = x.FirstOrDefault().ReservationId,
                            ClientId = x.FirstOrDefault().ClientId,
                            ClientName = x.FirstOrDefault().ClientName,
                            ClientType = (x.FirstOrDefault().ClientType == 1) ? "IMSS" : "TURISTA",
                            IsCourtesy = x.FirstOrDefault().IsCourtesy == 1,
                            StartsAt = x.FirstOrDefault().StartsAt,
                            EndsAt = x.FirstOrDefault().EndsAt,
                            RoomCount = x.Count(y => y.ReservationId > 0)
                        }).ToList();


                // An empty list, not null, is returned when nothing ends today.
                return checkoutsToday;
            }

            
        }

        public static List<CheckOutViewModel> GetClientCheckOut(string clientName)
        {
            return null;
        }
    }
}
