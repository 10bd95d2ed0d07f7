/*
 * A folio: the user who made it, the client, courtesy and IMSS flags stored as sbyte, notes, and
 * the checkins that share it, one per room.
 */
using System;
using System.Collections.Generic;

namespace ZenneLix.Entity
{
    public class reservations
    {
        public long id { get; set; }
        public long user_id { get; set; }
        public long client_id { get; set; }
        public sbyte is_courtesy { get; set; }
        public sbyte is_imss { get; set; }
        public string notes { get; set; }
        public DateTime created_at { get; set; }
        public DateTime updated_at { get; set; }
        public virtual ICollection<checkins> checkins { get; set; }
        public virtual clients clients { get; set; }
    }
}
