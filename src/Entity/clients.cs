/*
 * Holds a client's identity, contact details, notes and status flags, with creation and update
 * times.
 */
using System;
using System.Collections.Generic;

namespace ZenneLix.Entity
{
    public class clients
    {
        public long id { get; set; }
        public string name { get; set; }
        public string matricula { get; set; }
        public string enrollment { get; set; }
        public string email { get; set; }
        public string phone { get; set; }
        public string address { get; set; }
        public string city { get; set; }
        public string postal_code { get; set; }
        public string notes { get; set; }
        /// <summary>
        /// The flags are sbyte rather than bool, so code reading this entity compares numbers, not
        /// true and false.
        /// </summary>
        public sbyte is_blacklisted { get; set; }
        public sbyte is_active { get; set; }
        public DateTime created_at { get; set; }
        public DateTime updated_at { get; set; }
    }
}
