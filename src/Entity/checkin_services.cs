/*
 * One service line on a check-in, with quantity and cost; starts_at and ends_at are nullable, so a
 * line need not carry dates.
 */
using System;
using System.Collections.Generic;

namespace ZenneLix.Entity
{
    public class checkin_services
    {
        public long id { get; set; }
        public long checkin_id { get; set; }
        public long service_id { get; set; }
        public int quantity { get; set; }
        public double cost { get; set; }
        public DateTime? starts_at { get; set; }
        public DateTime? ends_at { get; set; }
        public virtual services services { get; set; }
    }
}
