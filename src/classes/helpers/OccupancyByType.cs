/*
 * Holds one room type and the occupancy text that AgruparOcupacion built for it.
 */
using MySql.Data.MySqlClient;
using ZenneLix.Classes.General;

namespace ZenneLix.Classes.helpers
{
    internal class OccupancyByType
    {
        public string RoomType { get; set; }
        public string Status { get; set; }
    }
}
