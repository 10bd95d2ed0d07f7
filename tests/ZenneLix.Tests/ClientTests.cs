/*
 * Walks a client through creation, editing, search and deletion against the database. Deletion
 * hides the client from the active list and from name search, but the row stays readable by id and
 * in GetAll.
 */
using System.Linq;
using Xunit;
using ZenneLix.Classes.General;

namespace ZenneLix.Tests
{
    public class ClientTests
    {
        [Fact]
        public void ClientIsCreatedEditedFoundAndDeleted()
        {
            // The screen accepts an adscripción of up to 80 characters.
            string adscripcion = new string('A', 80);
            // With matricula IMSS-1 the client's type reads as IMSS in search results.
            Client client = Db.NewClient("IMSS-1", adscripcion);
            Assert.NotEqual(0, client.id);

            client.city = "Monterrey";
            client.is_blacklisted = true;
            client.Save();

            ClientSearch found = ClientSearch.ByName(client.name).Single();
            Assert.Equal("Monterrey", found.city);
            Assert.True(found.is_blacklisted);
            Assert.Equal("IMSS", found.client_type);
            // ByName also matches the matricula, not just the name.
            Assert.Equal(client.id, ClientSearch.ByName("IMSS-1").Single(c => c.id == client.id).id);
            Assert.Equal(client.name, Client.SearchById(client.id).name);
            Assert.Equal(adscripcion, Client.SearchById(client.id).enrollment);
            Assert.Contains(Client.GetAllActive(), c => c.id == client.id);

            client.Delete();
            Assert.DoesNotContain(Client.GetAllActive(), c => c.id == client.id);
            Assert.Empty(ClientSearch.ByName(client.name));
            // A deleted client stays readable for the stays that name it.
            Assert.NotNull(Client.SearchById(client.id));
            Assert.Contains(Client.GetAll(), c => c.id == client.id);
        }

        [Fact]
        public void UnknownClientIdGivesNull()
        {
            // An id no client can have gives null rather than an exception.
            Assert.Null(Client.SearchById(-1));
        }
    }
}
