/*
 * A room with its number, floor, capacity, text status and active flag; service_id links the room
 * to the service that carries its prices.
 */
using System;
using System.Collections.Generic;

namespace ZenneLix.Entity
{
    public class rooms
    {
        public long id { get; set; }
        public long service_id { get; set; }
        public string room_number { get; set; }
        public string floor { get; set; }
        public int capacity { get; set; }
        public string status { get; set; }
        public string notes { get; set; }
        public sbyte is_active { get; set; }
        public virtual services services { get; set; }
    }
}
