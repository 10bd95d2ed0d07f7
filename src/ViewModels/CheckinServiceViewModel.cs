/*
 * Loads, measures and stores the services attached to a check-in, using a view model that extends
 * the checkin_services entity with a day count. getCheckinServicesById reads one check-in's rows,
 * setDaysDifferenceFromList fills Days from their dates, and AddServices writes such rows back as
 * new entity records. Each database method opens and disposes its own DBContext.
 */
using ZenneLix.Entity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

namespace ZenneLix.ViewModels
{
    internal class CheckinServiceViewModel : checkin_services
    {
        /// <summary>
        /// Fractional days between starts_at and ends_at; stays 0 until setDaysDifferenceFromList
        /// runs.
        /// </summary>
        public double Days { get; set; }

        public static List<CheckinServiceViewModel> getCheckinServicesById(long id)
        {
            using(DBContext _db = new DBContext())
            {
                // The inner join drops rows without a matching service and keeps only services
                // whose type is exactly "Servicio"; the nested ServiceViewModel gets just id, name
                // and the three costs.
                var query = _db.checkin_services.Join(_db.services, cs => cs.service_id, s => s.id, (cs, s) => new { cs, s })
                    .Where(h => h.cs.checkin_id == id && h.s.type == "Servicio")
                    .Select(h => new CheckinServiceViewModel() {
                        id = h.cs.id,
                        checkin_id = h.cs.checkin_id,
                        service_id = h.cs.service_id,
                        quantity = h.cs.quantity,
                        cost = h.cs.cost,
                        starts_at = h.cs.starts_at,
                        ends_at = h.cs.ends_at,
                        services = new ServiceViewModel
                        {
                            id = h.s.id,
                            name = h.s.name,
                            cost_courtesy = h.s.cost_courtesy,
                            cost_imss = h.s.cost_imss,
                            cost_tourist = h.s.cost_tourist,
                        }
                    })
                    ;
                // ToList runs the query before the context is disposed.
                return query.ToList();
            }
        }

        public static List<CheckinServiceViewModel> setDaysDifferenceFromList(List<CheckinServiceViewModel> lista)
        {
            foreach(CheckinServiceViewModel css in lista)
            {
                // Both dates must be set, since .Value on an empty nullable throws
                // InvalidOperationException.
                DateTime starts_at = css.starts_at.Value, ends_at = css.ends_at.Value;

                // TotalDays keeps the fraction: 10:00 on day 1 to 22:00 on day 2 gives 1.5.
                css.Days = (ends_at - starts_at).TotalDays;
            }
            // The list is changed in place and returned as is.
            return lista;
        }

        public static double setDaysDifferenceFromDates(DateTime older, DateTime newer)
        {
            // Passing the later date first gives a negative result.
            return (newer - older).TotalDays;
        }

        //AÑADIR SERVICIOS
        public static void AddServices(ObservableCollection<CheckinServiceViewModel> servicios)
        {
            using (DBContext _db = new DBContext())
            {
                foreach (CheckinServiceViewModel s in servicios)
                {
                    // A plain entity is added, so id and Days are not carried over.
                    _db.checkin_services.Add(new checkin_services
                    {
                        checkin_id = s.checkin_id,
                        service_id = s.service_id,
                        quantity = s.quantity,
                        starts_at = s.starts_at,
                        ends_at = s.ends_at,
                        cost = s.cost,
                    });
                }

                // One save for the whole collection, after every row is added.
                _db.SaveChanges();
            }
        }
    }
}
