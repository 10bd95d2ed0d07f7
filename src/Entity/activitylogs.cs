/*
 * Holds one logged event: the user who did it, a type and description, when it happened, and that
 * user's row.
 */
using System;
using System.Collections.Generic;

namespace ZenneLix.Entity
{
    public class activitylogs
    {
        public long id { get; set; }
        public long user_id { get; set; }
        public string type { get; set; }
        public string description { get; set; }
        public DateTime created_at { get; set; }
        public virtual users users { get; set; }
    }
}
