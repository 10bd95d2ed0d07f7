using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using ZenneLix.classes.helpers;

namespace ZenneLix.Entity
{
    /// <summary>
    /// Entity Framework 6 model of the hotel database, opened on the connection of
    /// config/conn_server.txt. Each entity class maps the table of its own name. Running it needs
    /// EF6's MySQL provider; the screens reach the database through the stored procedures instead.
    /// </summary>
    public class DBContext : DbContext
    {
        public DBContext() : base(Connection.GetConnectionString())
        {
        }

        public DbSet<activitylogs> activitylogs { get; set; }
        public DbSet<checkins> checkins { get; set; }
        public DbSet<checkin_services> checkin_services { get; set; }
        public DbSet<clients> clients { get; set; }
        public DbSet<movements> movements { get; set; }
        public DbSet<reservations> reservations { get; set; }
        public DbSet<rooms> rooms { get; set; }
        public DbSet<services> services { get; set; }
        public DbSet<settings> settings { get; set; }
        public DbSet<users> users { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
        }
    }
}
