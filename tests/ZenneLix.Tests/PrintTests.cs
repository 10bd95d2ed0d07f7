/*
 * Builds the check-in print forms into one PdfDocument with PdfSharp, then checks the saved file's
 * page count and page width. The static constructor installs a font resolver once, so every PDF
 * built here finds fonts on Linux. Only one of the two stays has valet parking, so the page count
 * also proves that only that stay adds a valet form.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;
using ZenneLix.Classes.General;
using ZenneLix.Classes.helpers;

namespace ZenneLix.Tests
{
    /// <summary>
    /// The printed forms' pages, built as the check-in job builds them. The jobs themselves end in
    /// a MessageBox and can't run here.
    /// </summary>
    public class PrintTests
    {
        /// <summary>"Arial" from fonts-liberation, since Linux has no Windows fonts.</summary>
        private class LiberationFonts : IFontResolver
        {
            public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
            {
                // Every family maps to Liberation Sans; only bold changes the face, and italic is
                // ignored.
                return new FontResolverInfo(bold ? "LiberationSans-Bold" : "LiberationSans-Regular");
            }

            public byte[] GetFont(string faceName)
            {
                // faceName is one of the two names above, so this reads LiberationSans-Regular.ttf
                // or LiberationSans-Bold.ttf.
                return File.ReadAllBytes("/usr/share/fonts/truetype/liberation/" + faceName + ".ttf");
            }
        }

        static PrintTests()
        {
            // PdfSharp needs the resolver before any font is used, and a static constructor runs
            // before the first test here.
            GlobalFontSettings.FontResolver = new LiberationFonts();
        }

        [Fact]
        public void CheckInFormsHoldInventoriesValetRulesAndPrivacyPages()
        {
            Client client = Db.NewClient();
            Room[] rooms = Db.NewRooms(2);
            var reservation = new Reservation();
            var stays = new ObservableCollection<Checkin>(rooms.Select(r => new Checkin
            {
                starts_at = DateTime.Today,
                ends_at = DateTime.Today.AddDays(1),
                user = new User { id = 1 },
                client = client,
                reservation = reservation,
                room = r,
                cost = r.service.cost_tourist,
                status = "Pagado",
                hasValetParking = r == rooms[1]
            }));
            int folio = Checkin.Save(stays, "");

            var document = new PdfDocument();
            // Stays are read back from the database, so the forms use the saved rows and their
            // ids.
            foreach (Checkin checkin in Checkin.GetAllCheckins().Where(c => c.reservation.id == folio))
            {
                PDFGenerator.CrearDocumentoInventario("Recepción", folio.ToString(), checkin, document);
                if (checkin.hasValetParking)
                    PDFGenerator.CrearFormatoValetParking(document, client.name, checkin.room.room_number);
            }
            PDFGenerator.IncluirReglamento(document, client);
            PDFGenerator.IncluirAvisoPrivacidad(null, null, document);
            string path = Path.GetTempFileName();
            document.Save(path);

            PdfDocument printed = PdfReader.Open(path, PdfDocumentOpenMode.Import);
            // Five pages: one inventory per room, one valet form for rooms[1], then the rules and
            // the privacy notice.
            Assert.Equal(5, printed.PageCount);
            // 612 points is 8.5 inches, the width of a Letter page; precision 0 compares the
            // rounded values.
            Assert.All(printed.Pages.Cast<PdfPage>(), p => Assert.Equal(612, p.Width.Point, 0));
            File.Delete(path);
        }
    }
}
