/*
 * One room's stay within a reservation, with its dates and cost; reservation_id and room_id pair
 * with the reservations and rooms navigation properties.
 */
using System;
using System.Collections.Generic;

namespace ZenneLix.Entity
{
    public class checkins
    {
        public long id { get; set; }
        public long reservation_id { get; set; }
        public long room_id { get; set; }
        public DateTime starts_at { get; set; }
        public DateTime ends_at { get; set; }
        public double cost { get; set; }
        public virtual reservations reservations { get; set; }
        public virtual rooms rooms { get; set; }
    }
}
