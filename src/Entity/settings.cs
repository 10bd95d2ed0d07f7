/*
 * A named setting that keeps a default_value beside its current value, plus an active flag and
 * update time.
 */
using System;
using System.Collections.Generic;

namespace ZenneLix.Entity
{
    public class settings
    {
        public long id { get; set; }
        public string field_name { get; set; }
        public string field_description { get; set; }
        public string default_value { get; set; }
        public string value { get; set; }
        public sbyte is_active { get; set; }
        public DateTime updated_at { get; set; }
    }
}
