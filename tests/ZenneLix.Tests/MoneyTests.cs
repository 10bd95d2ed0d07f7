/*
 * Checks the activity log and cash movement lists against the database. Log.Event writes an event,
 * and its last argument marks it as a notification, which is the only kind GetNotificationCount
 * counts. Log.Movement writes a signed amount that Movement and the dashboard list for the day.
 * Counts are measured from a starting value and rows are found by their unique text, so rows left
 * by other runs do not disturb the checks.
 */
using System;
using System.Linq;
using Xunit;
using ZenneLix.Classes.General;
using ZenneLix.Classes.helpers;

namespace ZenneLix.Tests
{
    /// <summary>Events, notifications and cash movements.</summary>
    public class MoneyTests
    {
        [Fact]
        public void EventsOfTodayAreListedAndANotificationIsMarkedRead()
        {
            Client client = Db.NewClient("MAT-LOG");
            string text = Db.Unique("Evento ");
            int before = Log.GetNotificationCount();

            // User 1 is the seeded administrator, as AuthUser.name being "admin" below confirms.
            Log.Event(1, client.id, null, null, "Prueba", text);
            Log.Event(1, client.id, null, null, "Aviso", text + " aviso", true);
            Assert.Equal(before + 1, Log.GetNotificationCount());

            // Passing the same day as both ends covers the whole of today.
            var today = Log.GetBetween(DateTime.Today, DateTime.Today);
            Log plain = today.Single(l => l.Description == text);
            Assert.Equal("admin", plain.AuthUser.name);
            Assert.Equal(client.name, plain.Client.name);
            Assert.Equal("MAT-LOG", plain.Client.matricula);
            Assert.False(plain.IsNotification);
            // The null check-in id reads back as 0.
            Assert.Equal(0, plain.CheckInId);
            Log notice = today.Single(l => l.Description == text + " aviso");
            Assert.True(notice.IsNotification);
            // The notice, though logged second, is listed before the plain event.
            Assert.True(today.IndexOf(notice) < today.IndexOf(plain));

            notice.MarkAsRead();
            Assert.Equal(before, Log.GetNotificationCount());
            // A range ending yesterday leaves out everything logged today.
            Assert.Empty(Log.GetBetween(DateTime.Today.AddDays(-3), DateTime.Today.AddDays(-1)).Where(l => l.Description.StartsWith(text)));
        }

        [Fact]
        public void ChargeAndRefundAreListedSignedForTheDay()
        {
            string text = Db.Unique("Ajuste ");
            Log.Movement(1, null, "Cobro", text + " cobro", 250);
            // The refund is passed as -100 and comes back with its sign, listed after the charge.
            Log.Movement(1, null, "Devolución", text + " devolución", -100);

            var movements = Movement.GetWithDate(DateTime.Today).Where(m => m.description.StartsWith(text)).ToList();
            Assert.Equal(new double[] { 250, -100 }, movements.Select(m => m.amount));
            Assert.All(movements, m => Assert.Equal("admin", m.username));
            Assert.Equal(DateTime.Today, movements[0].createdAt.Date);
            // The two-day overload includes today's rows as well.
            Assert.Equal(2, Movement.GetWithDate(DateTime.Today.AddDays(-1), DateTime.Today).Count(m => m.description.StartsWith(text)));

            var dashboard = DashboardMovimientos.GetToday().Where(m => m.Description.StartsWith(text));
            Assert.Equal(new[] { 250, -100 }, dashboard.Select(m => m.Amount));
        }
    }
}
