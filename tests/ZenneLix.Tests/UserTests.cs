using System.Linq;
using Xunit;
using ZenneLix.Classes.General;

namespace ZenneLix.Tests
{
    public class UserTests
    {
        [Fact]
        public void SeededAdministratorListed()
        {
            Assert.Contains(User.GetAll(), u => u.username == "admin" && u.IsAdmin && u.is_active);
        }
    }
}
