/*
 * Builds one display row per reservation by joining check-ins to their reservations and then to
 * clients. It also stores new check-ins. The two query methods differ only in their start-time
 * filter. Each opens its own DBContext and returns a list built before that context is disposed.
 * newCheckin queues every item in a collection on one context and commits them with a single
 * SaveChanges call.
 */
using ZenneLix.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;


namespace ZenneLix.ViewModels
{
    /// <summary>
    /// Derives from the checkins entity, so it carries entity fields such as starts_at, ends_at,
    /// reservations and rooms, which newCheckin copies, alongside the flat display properties
    /// below.
    /// </summary>
    public class CheckInViewModel : checkins
    {
        //Atributos que enseñaremos en CheckIns.xaml
        public long CheckInId { get; set; }
        public long ReservationId { get; set; }
        public DateTime StartsAt { get; set; }
        public DateTime EndsAt { get; set; }
        public long ClientId { get; set; }
        public string ClientName { get; set; }
        /// <summary>
        /// Holds "IMSS" when the reservation's is_imss value is 1 and "TURISTA" for any other
        /// value.
        /// </summary>
        public string ClientType { get; set; }
        public bool IsCourtesy { get; set; }
        /// <summary>
        /// Number of joined check-in rows that share one reservation, for example 3 when a
        /// reservation has three check-ins.
        /// </summary>
        public int RoomCount { get; set; }
        public double Days { get; set; }
        /// <summary>
        /// newCheckin saves this value into the cost column.
        /// </summary>
        public double Subtotal { get; set; }
        /// <summary>
        /// Returns check-ins whose start falls on the current calendar day, in the half-open range
        /// from today's midnight up to, but not including, tomorrow's midnight.
        /// </summary>
        public static List<CheckInViewModel> GetCheckIns()
        {
            using (DBContext c = new DBContext())
            {
                //Hacemos un join de los checkIns con reservaciones para acceder a los campos que queremos enseñar
                //El join se hace con los id

                DateTime todaysDate = DateTime.Today; //Variable con la fecha de hoy
                // Using an exclusive upper bound at the next midnight keeps a start at 23:59 today
                // and drops one at exactly 00:00 tomorrow.
                DateTime tomorrowsDate = todaysDate.AddDays(1);

                // The joins and Where run in the database, while GroupBy and the projection after
                // AsEnumerable run in memory. Grouping by ReservationId merges several check-ins
                // of one reservation into one row. Fields other than RoomCount come from the first
                // row of the group, so CheckInId is only that first check-in's id. The casts to
                // DateTime throw if the first row's value is null. The date filter already
                // excludes null starts, but not null ends.
                var res = c.checkins //Tabla checkins
                    .Join(c.reservations,
                        checkin => checkin.reservation_id,
                        reservation => reservation.id,
                        (checkin, reservation) => new
                        {
                            StartAt = checkin.starts_at,
                            EndsAt = checkin.ends_at,
                            ReservationId = reservation.id,
                            isCourtesy = reservation.is_courtesy,
                            ClientId = reservation.client_id,
                            clientType = reservation.is_imss,
                            checkinId = checkin.id
                        })
                    .Join(c.clients,
                        result => result.ClientId,
                        client => client.id,
                        (result, client) => new
                        {
                            StartAt = result.StartAt, //Campo que enseñaremos
                            EndsAt = result.EndsAt, //Campo que enseñaremos
                            ReservationId = result.ReservationId,
                            ClientName = client.name, //Nombre del cliente que se hospedará
                            ClientId = client.id,//ID del cliente que se hospedará
                             isCourtesy = result.isCourtesy, //Bandera que nos muestra si es de cortesia o no
                            clientType = result.clientType, //Validamos si es imss o no
                             checkinId = result.checkinId,
                        }).Where(x => x.StartAt >= todaysDate && x.StartAt < tomorrowsDate).AsEnumerable() 
                    .GroupBy(t => new { t.ReservationId })
                    .Select(x => new CheckInViewModel
                    {
                        CheckInId = x.Select(y => y.checkinId).FirstOrDefault(),
                        ReservationId = x.Select(y => y.ReservationId).FirstOrDefault(),
                        ClientId = x.Select(y => y.ClientId).FirstOrDefault(),
                        ClientName = x.Select(y => y.ClientName).FirstOrDefault(),
                        ClientType = x.Select(y => y.clientType).FirstOrDefault() == 1 ? "IMSS" : "TURISTA",
                        IsCourtesy = x.Select(y => y.isCourtesy).FirstOrDefault() == 1,
                        StartsAt = (DateTime)x.Select(y => y.StartAt).FirstOrDefault(), //La llave lee un campo nullable, por lo cual le ponemos (datetime)
                        EndsAt = (DateTime)x.Select(y => y.EndsAt).FirstOrDefault(),
                        RoomCount = x.Count(y => y.ReservationId > 0),  //Cantidad de habitaciones reservadas
                    }).ToList();
                // ToList has already run the query, so the result no longer needs the context
                // disposed at the end of this block.
                return res; /*Retornamos el resultado del LINQ*/
            }
        }


        /// <summary>
        /// Same query as GetCheckIns, but the lower bound is the current moment and there is no
        /// upper bound. A check-in that started earlier today is left out, and any future one is
        /// included.
        /// </summary>
        public static List<CheckInViewModel> GetCheckInsFromNow()
        {
            using (DBContext c = new DBContext())
            {
                // DateTime.Now includes the time of day, unlike DateTime.Today.
                DateTime todaysDate = DateTime.Now;

                var res = c.checkins
                    .Join(c.reservations,
                        checkin => checkin.reservation_id,
                        reservation => reservation.id,
                        (checkin, reservation) => new
                        {
                            StartAt = checkin.starts_at,
                            EndsAt = checkin.ends_at,
                            ReservationId = reservation.id,
                            isCourtesy = reservation.is_courtesy,
                            ClientId = reservation.client_id,
                            clientType = reservation.is_imss,
                            checkinId = checkin.id
                        })
                    .Join(c.clients,
                        result => result.ClientId,
                        client => client.id,
                        (result, client) => new
                        {
                            StartAt = result.StartAt,
                            EndsAt = result.EndsAt,
                            ReservationId = result.ReservationId,
                            ClientName = client.name,
                            ClientId = client.id,
                            isCourtesy = result.isCourtesy,
                            clientType = result.clientType,
                            checkinId = result.checkinId,
                        }).Where(x => x.StartAt >= todaysDate).AsEnumerable()
                    .GroupBy(t => new { t.ReservationId })
                    .Select(x => new CheckInViewModel
                    {
                        CheckInId = x.Select(y => y.checkinId).FirstOrDefault(),
                        ReservationId = x.Select(y => y.ReservationId).FirstOrDefault(),
                        ClientId = x.Select(y => y.ClientId).FirstOrDefault(),
                        ClientName = x.Select(y => y.ClientName).FirstOrDefault(),
                        ClientType = x.Select(y => y.clientType).FirstOrDefault() == 1 ? "IMSS" : "TURISTA",
                        IsCourtesy = x.Select(y => y.isCourtesy).FirstOrDefault() == 1,
                        StartsAt = (DateTime)x.Select(y => y.StartAt).FirstOrDefault(),
                        EndsAt = (DateTime)x.Select(y => y.EndsAt).FirstOrDefault(),
                        RoomCount = x.Count(y => y.ReservationId > 0),
                    }).ToList();
                return res;
            }

        }




        //Metodo para crear CHECKINS

        public static bool newCheckin(ObservableCollection<CheckInViewModel> nuevos)
        {
            // Only validation errors are caught here. Any other exception from the context or
            // SaveChanges reaches the caller.
            try
            {
                using (DBContext c = new DBContext())
                {
                    foreach (CheckInViewModel n in nuevos)
                    {
                        // Copies the inherited entity fields and takes cost from Subtotal. It
                        // links the reservation and room through the navigation properties rather
                        // than setting reservation_id.
                        c.checkins.Add(new checkins()
                        {
                            starts_at = n.starts_at,
                            ends_at = n.ends_at,
                            cost = n.Subtotal,
                            reservations = n.reservations,
                            rooms = n.rooms
                        });
                    }
                    // Called once after the loop, so all queued check-ins are written in one call.
                    // An empty collection writes nothing and still returns true.
                    c.SaveChanges();      //Guardar cambios en la BD
                }
                return true;
            }
            catch (System.Data.Entity.Validation.DbEntityValidationException e)
            {
                // The error is only written to the console, and the caller sees just false.
                System.Console.WriteLine(e);
                return false;
            }
        }
    }
}
