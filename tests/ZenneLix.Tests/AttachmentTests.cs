/*
 * Exercises client document uploads end to end: a local file is written, uploaded through
 * Attachment, read back over HTTP from the attachment server, then deleted. The client's
 * attachments list changes only after LoadAttachments, so each check reloads it first.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;
using ZenneLix.Classes.General;
using ZenneLix.classes.helpers;

namespace ZenneLix.Tests
{
    /// <summary>Client documents on the file server that tests/run.sh starts.</summary>
    public class AttachmentTests
    {
        [Fact]
        public async Task DocumentIsUploadedServedAndDeleted()
        {
            Client client = Db.NewClient();
            // FileName names this local file, which Upload then sends under the client id and
            // type.
            File.WriteAllText("ine_cliente.pdf", "%PDF-1.4 INE del cliente");
            var attachment = new Attachment { FileName = "ine_cliente.pdf", ClientId = client.id, Type = "INE" };
            Assert.NotNull(await attachment.Upload());

            client.LoadAttachments();
            Assert.Equal(attachment.Id, client.HasAttachment("INE").Id);
            Assert.Null(client.HasAttachment("Tarjeton"));
            // The served URL is the attachment base plus images/ plus the stored file name from
            // HasAttachment, not the local name.
            string url = Connection.GetAttachmentString() + "images/" + client.HasAttachment("INE").FileName;
            using (var http = new HttpClient())
            {
                Assert.Equal("%PDF-1.4 INE del cliente", await http.GetStringAsync(url));

                Assert.True(await attachment.Delete());
                // After Delete the server answers 404 for the same URL.
                Assert.Equal(HttpStatusCode.NotFound, (await http.GetAsync(url)).StatusCode);
            }
            client.LoadAttachments();
            Assert.Empty(client.attachments);
        }

        [Fact]
        public async Task NameWithNothingLeftAfterCleaningIsRefused()
        {
            Client client = Db.NewClient();
            File.WriteAllText("ñ ñ.pdf", "%PDF-1.4");
            var attachment = new Attachment { FileName = "ñ ñ.pdf", ClientId = client.id, Type = "Tarjeton" };
            // Upload signals refusal with null and stores no attachment row.
            Assert.Null(await attachment.Upload());
            client.LoadAttachments();
            Assert.Empty(client.attachments);
        }
    }
}
