/*
 * A sellable item or room type with a name, type, notes and three prices, one each for IMSS,
 * tourist and courtesy clients.
 */
using System;
using System.Collections.Generic;

namespace ZenneLix.Entity
{
    public class services
    {
        public long id { get; set; }
        public string name { get; set; }
        public string type { get; set; }
        public string notes { get; set; }
        public double cost_imss { get; set; }
        public double cost_tourist { get; set; }
        public double cost_courtesy { get; set; }
        public sbyte is_active { get; set; }
        public DateTime created_at { get; set; }
        public DateTime updated_at { get; set; }
    }
}
