using System;
using System.Linq;
using Xunit;
using ZenneLix.Classes.General;

// Every test works on the one database that tests/run.sh sets up; they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZenneLix.Tests
{
    /// <summary>
    /// Makes the records a test needs of its own, as the screens save them.
    /// </summary>
    static class Db
    {
        private static int nextRoomNumber = 1000;

        public static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        public static Client NewClient(string matricula = "", string enrollment = "")
        {
            var client = new Client
            {
                name = Unique("Cliente "),
                matricula = matricula,
                enrollment = enrollment,
                email = "cliente@correo.mx",
                phone = "5550000000",
                address = "Calle 1",
                city = "Ciudad",
                postal_code = "01000",
                notes = ""
            };
            client.Save();
            return client;
        }

        /// <summary>
        /// A room type of its own (service of type "Cuarto") with the given number of free rooms.
        /// </summary>
        public static Room[] NewRooms(int count, double costImss = 400, double costTourist = 600)
        {
            var type = new Service { name = Unique("Tipo "), type = "Cuarto", notes = "", cost_imss = costImss, cost_tourist = costTourist, is_active = true };
            type.Save();
            for (int i = 0; i < count; i++)
            {
                var room = new Room { room_number = (nextRoomNumber++).ToString(), floor = "9", capacity = 2, status = "Disponible", notes = "", is_active = true };
                room.service.name = type.name;
                Assert.True(room.Save());
            }
            return Room.GetAll().Where(r => r.service.name == type.name).OrderBy(r => r.id).ToArray();
        }
    }
}
