/*
 * Builds the hotel's printable PDFs with PdfSharp on Letter pages: check-in, reservation,
 * extra-service, checkout and balance-adjustment receipts, plus room inventory sheets and valet
 * parking forms. Public entry points create a PdfDocument, draw page one through Insertar* helpers
 * that each paint one block at hard-coded point coordinates, append more pages through Crear*,
 * Recibo* and Incluir* helpers, then save to a timestamped file in the working directory and start
 * a process on it. The helpers keep no state; everything passes through XGraphics, PdfPage and
 * PdfDocument parameters, so call order decides page order and which blocks paint over others.
 */
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using XFontStyle = PdfSharp.Drawing.XFontStyleEx;
using ZenneLix.Classes.General;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows;


namespace ZenneLix.Classes.helpers
{

    /// <summary>
    /// Static class with no fields: each method receives the document, page or graphics it draws
    /// on, so it needs no setup before a call.
    /// </summary>
    public static class PDFGenerator
    {
        /// <summary>
        /// Paid check-in receipt. Page one has header, folio, client data, a room table with a
        /// deposit section when cantidadDepositos is not 0, totals and the deposit refund notice.
        /// It is followed by one inventory page per room, one valet page per room flagged for
        /// valet, then the imported regulations and privacy pages, in that order.
        /// </summary>
        public static void CheckInConPago(
            Client client, 
            ObservableCollection<Checkin> checkins,
            string notes,
            string personal,
            DateTime createdAt,
            int folio,
            int cantidadDepositos)
        {
            // Title metadata is a fixed placeholder and is not derived from the receipt contents.
            PdfDocument document = new PdfDocument();
            document.Info.Title = "Documento sin titulo";
            PdfPage page = document.AddPage();

            // Letter is 612 x 792 points; all the fixed coordinates used below, down to the
            // signature at y 742, are laid out for this size.
            page.Size = PdfSharp.PageSize.Letter;

            // This XGraphics is shared by every Insertar* call for page one, so all of them paint
            // onto the same page.
            XGraphics gfx = XGraphics.FromPdfPage(page);

            // HOTEL_HEADER settings feed the centred header lines; InsertarTitulos reads only the
            // first entry of this list.
            List<Setting> encabezados = Setting.GetOption("HOTEL_HEADER");
            
            // Logo is loaded from Assets relative to the working directory, drawn at (40,20)
            // scaled to 80 x 80 points and disposed once drawn; each later page loads it again
            // from the file.
            XImage image = XImage.FromFile("Assets/img/logo-obnerex-bn.png");
            gfx.DrawImage(image, 40, 20, 80, 80);
            image.Dispose();
            InsertarTitulos(encabezados, gfx, page);

            // folio is zero-padded and prefixed by InsertarFolio, and createdAt is printed as the
            // receipt date.
            InsertarFolio(folio.ToString(), createdAt, gfx, page);

            InsertarInfoCliente(client, gfx, page);

            // Deposit unit price comes from the first service named "Deposito"; an empty result
            // makes deposito[0] throw, which aborts the whole PDF before anything is saved.
            List<Service> deposito = Service.SearchByName("Deposito");
            double precioExtra = 0;
            // IMSS clients pay cost_imss per deposit and everyone else cost_tourist;
            // CheckInPrepagado, Reservacion and ReciboSoloDeposito repeat the same choice so
            // printed unit prices match.
            if (client.isImss)
            {
                precioExtra = deposito[0].cost_imss;
            }
            else
            {
                precioExtra = deposito[0].cost_tourist;
            }

            // The table prints its deposit row from the same precioExtra and cantidadDepositos
            // used for extras below, so the row total and the Extras line agree.
            InsertarTablaCheckin(checkins, notes, precioExtra, cantidadDepositos, gfx, page);

            // Example: two rooms with Subtotal 1200 and 800 give subtotal 2000; three deposits at
            // 300 give extras 900; InsertarTotal then prints a Total of 2900.
            double subtotal = 0;
            double extras = 0;
            foreach (Checkin c in checkins)
            {
                subtotal += c.Subtotal;
            }

            extras = cantidadDepositos * precioExtra;
            InsertarTotal(gfx, page, subtotal, subtotal + extras, extras);

            // Signature, receptionist (the logged-in User.AuthUser), refund notice and form name
            // sit at fixed heights near the bottom, below the totals block that starts at y 600.
            InsertarFirma(gfx, page);
            InsertarRecepcionista(User.AuthUser.name, gfx, page);

            InsertarLeyenda(gfx, page);

            InsertarNombreFormato(gfx, page, "Recibo Checkin");

            // Inventory pages follow the order of checkins and all come before any valet page,
            // because the valet loop runs only after this one ends.
            foreach (Checkin checkin in checkins)
            {
                CrearDocumentoInventario(personal, folio.ToString() , checkin , document);
                
            }

            foreach(Checkin checkin in checkins)
            {
                // Only rooms flagged hasValetParking get a valet form; the client's name fills the
                // owner field on each of them.
                if (checkin.hasValetParking)
                {
                    CrearFormatoValetParking(document, client.name, checkin.room.room_number);
                }
            }

            // Regulations and then privacy notice are imported last, so their pages close this
            // document.
            IncluirReglamento(document , client);

            IncluirAvisoPrivacidad(gfx, page, document);

            // The ’ characters are not .NET format quote marks, so they are copied literally: T is
            // wrapped in them and doubled ones separate hour, minute and second. The result has no
            // colons and changes every second.
            string currentdate = DateTime.Now.ToString("yyyy-MM-dd’T’HH’’mm’’ss");
            // Example: folio 15 gives checkInPago15 followed by the timestamp and .pdf, a relative
            // name that lands in the current working directory.
            string filename = "checkInPago" + folio.ToString() + currentdate + ".pdf";

            // Removes an earlier file of the same name, which exists only when the same folio is
            // generated twice within one second; any failure is swallowed and left for Save to
            // hit.
            try
            {
                File.Delete(filename);
            }
            catch
            { 
            }

            // Save and process start share one catch, so a locked file or any other error from
            // these two calls shows the same message and does not leave this method as an
            // exception.
            try
            {
                document.Save(filename);
                // The working directory is prepended because filename is relative; the process is
                // started on the absolute path of the file just saved.
                Process.Start(Directory.GetCurrentDirectory() + "/" + filename);
            }
            catch
            {
                MessageBox.Show("No se pudo mostrar el PDF por que esta abierto el de un checkin anterior, cierralo para evitar este error");
            }
        }
        /// <summary>
        /// Courtesy check-in receipt: the deposit price is cost_courtesy whatever the client type,
        /// the room table gets no deposit section, and extras add cost_courtesy once per room. It
        /// has no refund notice on page one but appends the same inventory, valet, regulations and
        /// privacy pages as the paid receipt.
        /// </summary>
        public static void CheckInCortesia(
            Client client, 
            ObservableCollection<Checkin> checkins,
            string notes,
            string personal,
            DateTime createdAt,
            int folio)
        {
            PdfDocument document = new PdfDocument();
            document.Info.Title = "Documento sin titulo";
            PdfPage page = document.AddPage();

            page.Size = PdfSharp.PageSize.Letter;

            XGraphics gfx = XGraphics.FromPdfPage(page);

            List<Setting> encabezados = Setting.GetOption("HOTEL_HEADER");

            XImage image = XImage.FromFile("Assets/img/logo-obnerex-bn.png");
            gfx.DrawImage(image, 40, 20, 80, 80);
            image.Dispose();
            InsertarTitulos(encabezados, gfx, page);

            InsertarFolio(folio.ToString(), createdAt, gfx, page);

            InsertarInfoCliente(client, gfx, page);

            List<Service> deposito = Service.SearchByName("Deposito");
            // Example: a cost_courtesy of 0 keeps extras at 0 and Total equal to the room
            // subtotal; a value of 100 with three rooms adds 300.
            double precioExtra = deposito[0].cost_courtesy;

            // Passing 0 deposits keeps the Extra/Depósito section out of the table, even though
            // the extras computed below can be nonzero.
            InsertarTablaCheckin(checkins, notes, precioExtra, 0, gfx, page);

            double subtotal = 0;
            double extras = 0;
            foreach (Checkin c in checkins)
            {
                subtotal += c.Subtotal;
                // One courtesy deposit is added per room, so the count here is checkins.Count
                // rather than a number passed by the caller.
                extras += precioExtra;

            }

            InsertarTotal(gfx, page, subtotal, subtotal + extras, extras);

            InsertarFirma(gfx, page);
            InsertarRecepcionista(User.AuthUser.name, gfx, page);
            InsertarNombreFormato(gfx, page, "Recibo Checkin");

            foreach (Checkin checkin in checkins)
            {
                CrearDocumentoInventario(personal, folio.ToString(), checkin, document);

            }


            foreach (Checkin checkin in checkins)
            {
                if (checkin.hasValetParking)
                {
                    CrearFormatoValetParking(document, client.name, checkin.room.room_number);
                }
            }

            IncluirReglamento(document, client);

            IncluirAvisoPrivacidad(gfx, page, document);


            string currentdate = DateTime.Now.ToString("yyyy-MM-dd’T’HH’’mm’’ss");
            // The checkinCortesia prefix keeps these files apart from paid and prepaid receipts
            // for the same folio.
            string filename = "checkinCortesia" + folio.ToString() + currentdate + ".pdf";

            try
            {
                File.Delete(filename);
            }
            catch
            {

            }

            try
            {
                document.Save(filename);
                Process.Start(Directory.GetCurrentDirectory() + "/" + filename);
            }
            catch
            {
                MessageBox.Show("No se pudo mostrar el PDF por que esta abierto el de un checkin anterior, cierralo para evitar este error");
            }
        }
        /// <summary>
        /// Prepaid check-in receipt: the same page one as CheckInConPago, but with a "Pagado" mark
        /// and without the refund notice. When cantidadDepositos is not 0 a separate deposit
        /// receipt page comes right after page one, before the inventory, valet, regulations and
        /// privacy pages.
        /// </summary>
        public static void CheckInPrepagado(
            Client client, 
            ObservableCollection<Checkin> checkins,
            string notes,
            string empleado,
            DateTime createdAt,
            int folio, 
            int cantidadDepositos)
        {
            PdfDocument document = new PdfDocument();
            document.Info.Title = "Documento sin titulo";
            PdfPage page = document.AddPage();

            page.Size = PdfSharp.PageSize.Letter;

            XGraphics gfx = XGraphics.FromPdfPage(page);

            List<Setting> encabezados = Setting.GetOption("HOTEL_HEADER");

            XImage image = XImage.FromFile("Assets/img/logo-obnerex-bn.png");
            gfx.DrawImage(image, 40, 20, 80, 80);
            image.Dispose();
            InsertarTitulos(encabezados, gfx, page);

            InsertarFolio(folio.ToString(), createdAt, gfx, page);

            InsertarInfoCliente(client, gfx, page);

            List<Service> deposito = Service.SearchByName("Deposito");
            double precioExtra = 0;
            if (client.isImss)
            {
                precioExtra = deposito[0].cost_imss;
            }
            else
            {
                precioExtra = deposito[0].cost_tourist;
            }



            InsertarTablaCheckin(checkins, notes, precioExtra, cantidadDepositos, gfx, page);

            double subtotal = 0;
            double extras = 0;
            foreach (Checkin c in checkins)
            {
                subtotal += c.Subtotal;
            }

            extras = precioExtra * cantidadDepositos;
            
            InsertarTotal(gfx, page, subtotal, subtotal + extras, extras);

            // The Pagado mark sits at y 640, between the totals block ending at 625 and the
            // receptionist line at 650.
            InsertarLeyendaPagado(gfx, page);

            InsertarFirma(gfx, page);
            InsertarRecepcionista(User.AuthUser.name, gfx, page);

            InsertarNombreFormato(gfx, page, "Recibo Checkin");


            // The deposit receipt is appended right after page one so it prints next to the room
            // receipt; it looks up the unit price again from the client type instead of taking
            // precioExtra.
            if (cantidadDepositos != 0)
            {
                ReciboSoloDeposito(client, checkins, notes,cantidadDepositos, document);
            }
            foreach (Checkin checkin in checkins)
            {
                CrearDocumentoInventario(empleado, folio.ToString(), checkin, document);
            }

            foreach (Checkin checkin in checkins)
            {
                if (checkin.hasValetParking)
                {
                    CrearFormatoValetParking(document, client.name, checkin.room.room_number);
                }
            }

            IncluirReglamento(document, client);

            IncluirAvisoPrivacidad(gfx, page, document);

            string currentdate = DateTime.Now.ToString("yyyy-MM-dd’T’HH’’mm’’ss");
            // The checkInPrepagado prefix separates these files from the other check-in variants
            // for the same folio.
            string filename = "checkInPrepagado" + folio.ToString() + currentdate + ".pdf";

            try
            {
                File.Delete(filename);
            }
            catch
            {

            }

            try
            {
                document.Save(filename);
                Process.Start(Directory.GetCurrentDirectory() + "/" + filename);
            }
            catch
            {
                MessageBox.Show("No se pudo mostrar el PDF por que esta abierto el de un checkin anterior, cierralo para evitar este error");
            }
        }
        /// <summary>
        /// Reservation receipt: a single page with header, folio dated now, client data, a room
        /// table without deposits and one Total line equal to the sum of room subtotals. No
        /// inventory, valet, regulations or privacy pages are appended.
        /// </summary>
        public static void Reservacion(
            Client client,
            ObservableCollection<Checkin> checkins,
            string notes,
            int folio)
        {
            PdfDocument document = new PdfDocument();
            document.Info.Title = "Documento sin titulo";
            PdfPage page = document.AddPage();

            page.Size = PdfSharp.PageSize.Letter;

            XGraphics gfx = XGraphics.FromPdfPage(page);

            List<Setting> encabezados = Setting.GetOption("HOTEL_HEADER");

            XImage image = XImage.FromFile("Assets/img/logo-obnerex-bn.png");
            gfx.DrawImage(image, 40, 20, 80, 80);
            image.Dispose();
            InsertarTitulos(encabezados, gfx, page);

            // The date printed is the moment of generation, whereas the check-in receipts print
            // the createdAt passed in.
            InsertarFolio(folio.ToString(), DateTime.Now, gfx, page);

            InsertarInfoCliente(client, gfx, page);

            List<Service> deposito = Service.SearchByName("Deposito");
            double precioExtra = 0;
            if (client.isImss)
            {
                precioExtra = deposito[0].cost_imss;
            }
            else
            {
                precioExtra = deposito[0].cost_tourist;
            }

            // Deposit price and count are both passed as 0, so the table never shows its deposit
            // section here.
            InsertarTablaCheckin(checkins, notes, 0, 0, gfx, page);

            double subtotal = 0;
            foreach (Checkin c in checkins)
            {
                subtotal += c.Subtotal;
            }

            // Only a Total line is drawn; reservations get no Subtotal/Extras breakdown.
            InsertarSoloTotal(gfx, page, subtotal);

            InsertarFirma(gfx, page);
            InsertarRecepcionista(User.AuthUser.name, gfx, page);

            InsertarNombreFormato(gfx, page, "Recibo Reservación");

            string currentdate = DateTime.Now.ToString("yyyy-MM-dd’T’HH’’mm’’ss");
            string filename = "reservacion" + folio.ToString() + currentdate + ".pdf";

            try
            {
                File.Delete(filename);
            }
            catch
            {

            }

            try
            {
                document.Save(filename);
                Process.Start(Directory.GetCurrentDirectory() + "/" + filename);
            }
            catch
            {
                MessageBox.Show("No se pudo mostrar el PDF por que esta abierto el de un checkin anterior, cierralo para evitar este error");
            }
        }
        /// <summary>
        /// Splits the first HOTEL_HEADER setting into lines and draws each one centred in 12pt bold
        /// Arial, starting at y 20 and 14 points apart.
        /// </summary>
        private static void InsertarTitulos(List<Setting> encabezados , XGraphics gfx, PdfPage page)
        {
            int PosY = 20;
            int YnextPos = 14;

            string line = "";
            // The text is whatever Setting.ToString returns for the first entry; an empty settings
            // list throws at this index.
            string headerText = encabezados[0].ToString();

            List<string> lines = new List<string>();

            for (int i = 0;i < headerText.Length ; i++)
            {
                
                // A carriage return closes the current line and the character after it is skipped,
                // which consumes the \n of a \r\n pair. Example: "Hotel\r\nCalle 1" yields "Hotel"
                // and "Calle 1". A lone \n is not a separator and stays inside the line, and a \r
                // followed by anything else drops that character.
                if (headerText[i].ToString() == "\r")
                {
                    lines.Add(line);
                    line = "";
                    i+=1;
                }
                else
                {
                    line += headerText[i].ToString();
                }
            }
            // Text after the last break, or the whole text when there is none, becomes the final
            // line; a trailing \r\n leaves an empty last line that still takes a 14-point slot.
            lines.Add(line);


            XFont title = new XFont("Arial", 12, XFontStyle.Bold);

            foreach (string encabezado in lines)
            {
                // The rectangle spans the full page width, so TopCenter centres each line
                // horizontally; only its top edge PosY affects placement.
                gfx.DrawString(encabezado, title, XBrushes.Black,
                    new XRect(0, PosY, page.Width, page.Height),
                    XStringFormats.TopCenter);
                PosY +=  YnextPos;
            }
        }
        /// <summary>
        /// Draws "Folio YY-NNNNNN" in 16pt bold at y 20 and the given date at y 50 below it, both
        /// right-aligned 20 points from the right edge.
        /// </summary>
        private static void InsertarFolio(string _folio, DateTime fecha, XGraphics gfx, PdfPage page)
        {
            XFont title = new XFont("Arial", 16, XFontStyle.Bold);

            string paddedFolio = _folio;
            // The two-digit year prefix of the folio is taken from this clock reading, not from
            // the fecha argument.
            DateTime now = DateTime.Now;
            // Left-pads with zeros to six characters: "42" becomes "000042". Folios of six or more
            // characters are left as they are, and "-5" becomes "0000-5" because the sign counts
            // as a character.
            for (int i=paddedFolio.Length;i< 6; i++)
            {
                paddedFolio = "0" + paddedFolio;
            }
            // An XRect at x -20 with the page width puts its right edge 20 points inside the page,
            // so TopRight aligns the text to that margin.
            gfx.DrawString("Folio " + now.ToString("yy") + "-" + paddedFolio, title, XBrushes.Black,
            new XRect(-20, 20, page.Width, page.Height),
            XStringFormats.TopRight);
            XFont date = new XFont("Arial", 10, XFontStyle.Regular);
            // dd MMM yyyy takes the month abbreviation from the thread's current culture.
            gfx.DrawString("Fecha: " + fecha.ToString("dd MMM yyyy"), date, XBrushes.Black,
            new XRect(-20, 50, page.Width, page.Height),
            XStringFormats.TopRight);
        }

        /// <summary>
        /// Prints the client block from y 120: a heading, the client type line, then detail lines.
        /// IMSS clients get Matrícula with name, Adscripción, address, postal code with city, and
        /// phone with email, ending at y 184; other clients get name, postal code with city, and
        /// phone with email, ending at y 164. Both end above the room table at y 220.
        /// </summary>
        private static void InsertarInfoCliente(Client client, XGraphics gfx, PdfPage page)
        {
            if (client.isImss)
            {
                XFont title = new XFont("Arial", 10, XFontStyle.Bold);
                XFont body = new XFont("Arial", 8, XFontStyle.Regular);

                int YcurrentPos = 120;
                int YnextPos = 12;
                // A run of spaces used as a column gap inside a single string; with proportional
                // Arial, the second field's position shifts with the length of the first value.
                string espacio = "                                                         ";

                gfx.DrawString("Datos cliente", title, XBrushes.Black,
                new XRect(20, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);

                YcurrentPos += YnextPos;
                gfx.DrawString("IMSS", body, XBrushes.Black,
                new XRect(20, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);


                YcurrentPos += YnextPos;
                gfx.DrawString("Matrícula : " + client.matricula + espacio + "Nombre : " + client.name   , body, XBrushes.Black,
                new XRect(20, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);

                // Spacing tightens from 12 to 10 points for the remaining detail lines.
                YnextPos = 10;
                YcurrentPos += YnextPos;
                gfx.DrawString("Adscripción : " + client.enrollment, body, XBrushes.Black,
                new XRect(20, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);

                YcurrentPos += YnextPos;
                gfx.DrawString("Dirección : " + client.address, body, XBrushes.Black,
                new XRect(20, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);

                YcurrentPos += YnextPos;
                gfx.DrawString("Código postal : " + client.postal_code + espacio +
                    "  Ciudad : " + client.city + espacio
                    , body, XBrushes.Black,
                new XRect(20, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);

                YcurrentPos += YnextPos;
                gfx.DrawString("Teléfono : " + client.phone + espacio + "Correo : " + client.email
                    , body, XBrushes.Black,
                new XRect(20, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);
            }
            else
            {
                XFont title = new XFont("Arial", 10, XFontStyle.Bold);
                XFont body = new XFont("Arial", 8, XFontStyle.Regular);
                int YcurrentPos = 120;
                // The non-IMSS block starts at the same y 120 and spacing as the IMSS one, so both
                // layouts share the heading positions.
                int YnextPos = 12;
                string espacio = "                                                         ";

                gfx.DrawString("Datos cliente", title, XBrushes.Black,
                new XRect(20, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);
                YcurrentPos += YnextPos;
                gfx.DrawString("Turista", body, XBrushes.Black,
                new XRect(20, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);
                YcurrentPos += YnextPos;
                gfx.DrawString("Nombre : " + client.name, body, XBrushes.Black,
                new XRect(20, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);

                YnextPos = 10;
                YcurrentPos += YnextPos;
                gfx.DrawString("Código postal : " + client.postal_code + espacio +
                    "  Ciudad : " + client.city +espacio
                    , body, XBrushes.Black,
                new XRect(20, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);

                YcurrentPos += YnextPos;
                gfx.DrawString("Teléfono : " + client.phone + espacio + "Correo : " + client.email
                    , body, XBrushes.Black,
                new XRect(20, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);
            }
        }
        /// <summary>
        /// Draws the room table from y 220: a room count line, a bold header whose column spacing
        /// is made only of spaces, then one 12-point row per check-in with values at fixed x
        /// positions matched to that header. A deposit section and a boxed notes area follow when
        /// their inputs call for them.
        /// </summary>
        private static void InsertarTablaCheckin(
            ObservableCollection<Checkin> checkins,
            string notes,
            double deposito,
            int cantidadDepositos,
            XGraphics gfx, PdfPage page)
        {
            XFont title = new XFont("Arial", 10, XFontStyle.Bold);
            XFont body = new XFont("Arial", 10, XFontStyle.Regular);
            var culture = new CultureInfo("es-MX", false);

            int YcurrentPos = 220;
            int YnextPos = 12;

            gfx.DrawString("Número de cuartos: " + checkins.Count.ToString(), title, XBrushes.Black,
            new XRect(20, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopLeft);

            YcurrentPos += YnextPos;
            
            // Column labels are placed only by the spaces in this string, so the row x offsets
            // (20, 97, 171, 254, 301, 353, 404, 442, 507, 540) have to be changed together with
            // it.
            gfx.DrawString("Entrada              Salida                Tipo                    Piso       # Cuarto    Adultos       Niños       Costo          Días        Subtotal", title, XBrushes.Black,
            new XRect(20, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopLeft);

            YcurrentPos += YnextPos;

            // The number of rows is not limited: rows start at y 244 and each moves the cursor 12
            // points down, e.g. five rooms land at 244 to 292. Later blocks are drawn at fixed
            // heights wherever the rows end.
            foreach (Checkin ck in checkins)
            {
                gfx.DrawString(ck.starts_at.ToString("dd MMM yyyy"), body, XBrushes.Black,
                new XRect(20, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);

                gfx.DrawString(ck.ends_at.ToString("dd MMM yyyy"), body, XBrushes.Black,
                new XRect(97, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);

                gfx.DrawString(ck.room.service.name, body, XBrushes.Black,
                    new XRect(171, YcurrentPos, page.Width, page.Height),
                    XStringFormats.TopLeft);
                gfx.DrawString(ck.room.floor, body, XBrushes.Black,
                    new XRect(254, YcurrentPos, page.Width, page.Height),
                    XStringFormats.TopLeft);
                gfx.DrawString(ck.room.room_number, body, XBrushes.Black,
                    new XRect(301, YcurrentPos, page.Width, page.Height),
                    XStringFormats.TopLeft);

                gfx.DrawString(ck.Persons.ToString(), body, XBrushes.Black,
                    new XRect(353, YcurrentPos, page.Width, page.Height),
                    XStringFormats.TopLeft);

                gfx.DrawString(ck.Kids.ToString(), body, XBrushes.Black,
                    new XRect(404, YcurrentPos, page.Width, page.Height),
                    XStringFormats.TopLeft);

                // cost and Subtotal use the es-MX currency format, which gives a $ sign and comma
                // thousands separators: 1500 prints as $1,500.00.
                gfx.DrawString(ck.cost.ToString("C", culture), body, XBrushes.Black,
                    new XRect(442, YcurrentPos, page.Width, page.Height),
                    XStringFormats.TopLeft);


                gfx.DrawString(ck.Days.ToString(), body, XBrushes.Black,
                    new XRect(507, YcurrentPos, page.Width, page.Height),
                     XStringFormats.TopLeft);

                gfx.DrawString(ck.Subtotal.ToString("C", culture), body, XBrushes.Black,
                    new XRect(540, YcurrentPos, page.Width, page.Height),
                    XStringFormats.TopLeft);
                YcurrentPos += YnextPos;
            }

            // Any nonzero count, negative ones included, draws the deposit section; its Total is
            // deposito times the count, e.g. 2 x 300 prints $600.00.
            if (cantidadDepositos != 0)
            {
                YcurrentPos += YnextPos;
                string extras = "Extra              Cantidad          C/U            Total";
                gfx.DrawString(extras, title, XBrushes.Black,
                    new XRect(20, YcurrentPos, page.Width, page.Height),
                    XStringFormats.TopLeft);
                YcurrentPos += YnextPos;

                gfx.DrawString("Depósito", body, XBrushes.Black,
                    new XRect(20, YcurrentPos, page.Width, page.Height),
                    XStringFormats.TopLeft);
                gfx.DrawString(cantidadDepositos.ToString(), body, XBrushes.Black,
                    new XRect(105, YcurrentPos, page.Width, page.Height),
                    XStringFormats.TopLeft);
                gfx.DrawString(deposito.ToString("C", culture), body, XBrushes.Black,
                    new XRect(145, YcurrentPos, page.Width, page.Height),
                    XStringFormats.TopLeft);

                double total = deposito * cantidadDepositos;

                gfx.DrawString(total.ToString("C", culture), body, XBrushes.Black,
                    new XRect(200, YcurrentPos, page.Width, page.Height),
                    XStringFormats.TopLeft);
            }
            // Two row heights of gap precede the notes, and spacing then drops to 10 points for
            // the notes heading.
            YcurrentPos += YnextPos*2;
            YnextPos = 10;
            // Only an exactly empty string skips the notes block.
            if (notes != "" )
            {

                gfx.DrawString("Observaciones:", title, XBrushes.Black,
                    new XRect(20, YcurrentPos, page.Width, page.Height),
                    XStringFormats.TopLeft);
                YcurrentPos += YnextPos;

                // XTextFormatter wraps the notes inside a 560 x 140 point box whose white fill is
                // drawn first, covering anything already painted in that area.
                XTextFormatter tf = new XTextFormatter(gfx);
                XRect comentarios = new XRect(20, YcurrentPos, 560, 140);
                gfx.DrawRectangle(XBrushes.White, comentarios);
                tf.DrawString(notes, body, XBrushes.Black, comentarios, XStringFormats.TopLeft);
            }


        }
        /// <summary>
        /// One-room header and row at y 190 and 202, used on inventory and extra-service pages:
        /// client name, dates, room type, floor and number at x offsets matched to the spaces in
        /// the header.
        /// </summary>
        private static void InsertarTablaCheckinUnico(
            Checkin checkin,
            XGraphics gfx, PdfPage page)
        {
            XFont title = new XFont("Arial", 10, XFontStyle.Bold);
            XFont body = new XFont("Arial", 10, XFontStyle.Regular);


            int YcurrentPos = 190;
            int YnextPos = 12;

            gfx.DrawString("Cliente                                                                   Entrada                  Salida             Tipo                Piso       # Cuarto", title, XBrushes.Black,
            new XRect(20, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopLeft);

            YcurrentPos += YnextPos;

            gfx.DrawString(checkin.client.name, body, XBrushes.Black,
                    new XRect(20, YcurrentPos, page.Width, page.Height),
                    XStringFormats.TopLeft);

            gfx.DrawString(checkin.starts_at.ToString("dd MMM yyyy"), body, XBrushes.Black,
                new XRect(230, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);

            gfx.DrawString(checkin.ends_at.ToString("dd MMM yyyy"), body, XBrushes.Black,
                new XRect(315, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);

            gfx.DrawString(checkin.room.service.name, body, XBrushes.Black,
                 new XRect(390, YcurrentPos, page.Width, page.Height),
                 XStringFormats.TopLeft);
            gfx.DrawString(checkin.room.floor, body, XBrushes.Black,
                new XRect(465, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);
            gfx.DrawString(checkin.room.room_number, body, XBrushes.Black,
                new XRect(510, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);

            

        }
        /// <summary>
        /// Checkout counterpart of InsertarTablaCheckinUnico that reads the flat fields of
        /// Checkout; its client column is narrower, so every later column starts 30 points further
        /// left.
        /// </summary>
        private static void InsertarTablaCheckoutUnico(
            Checkout checkout,
            XGraphics gfx, PdfPage page)
        {
            XFont title = new XFont("Arial", 10, XFontStyle.Bold);
            XFont body = new XFont("Arial", 10, XFontStyle.Regular);


            int YcurrentPos = 190;
            int YnextPos = 12;

            gfx.DrawString("Cliente                                                     Entrada                 Salida                Tipo                 Piso       # Cuarto", title, XBrushes.Black,
            new XRect(20, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopLeft);

            YcurrentPos += YnextPos;

            gfx.DrawString(checkout.ClientName, body, XBrushes.Black,
                    new XRect(20, YcurrentPos, page.Width, page.Height),
                    XStringFormats.TopLeft);

            gfx.DrawString(checkout.StartsAt.ToString("dd MMM yyyy"), body, XBrushes.Black,
                new XRect(200, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);

            gfx.DrawString(checkout.EndsAt.ToString("dd MMM yyyy"), body, XBrushes.Black,
                new XRect(285, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);

            gfx.DrawString(checkout.ServiceName, body, XBrushes.Black,
                 new XRect(360, YcurrentPos, page.Width, page.Height),
                 XStringFormats.TopLeft);
            // RoomFloor and RoomNumber are turned into text with ToString here, whereas the
            // Checkin version passes room.floor and room.room_number straight to DrawString.
            gfx.DrawString(checkout.RoomFloor.ToString(), body, XBrushes.Black,
                new XRect(435, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);
            gfx.DrawString(checkout.RoomNumber.ToString(), body, XBrushes.Black,
                new XRect(480, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);

            

        }
        /// <summary>
        /// Two fixed lines at y 680 and 692 saying the deposit is refunded when the room is handed
        /// back with the original receipt and its remote controls; drawn on the paid check-in and
        /// deposit receipts.
        /// </summary>
        public static void InsertarLeyenda(XGraphics gfx, PdfPage page)
        {
            XFont title = new XFont("Arial", 10, XFontStyle.Bold);
            XFont body = new XFont("Arial", 10, XFontStyle.Regular);

            int YcurrentPos = 680;
            int YnextPos = 12;

            gfx.DrawString("Depósito por 3 controles remotos, aire acondicionado, televisión y Total Play. Estimado huesped este depósito le será", body, XBrushes.Black,
            new XRect(20, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopLeft);
            YcurrentPos += YnextPos;
            gfx.DrawString("reembolsado al momento de entrega de la habitación con su recibo original y los controles correspondientes", body, XBrushes.Black,
            new XRect(20, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopLeft);
        }
        /// <summary>
        /// Right-aligned signature line at y 742, sharing that height with the left-aligned form
        /// name from InsertarNombreFormato.
        /// </summary>
        public static void InsertarFirma(XGraphics gfx, PdfPage page)
        {
            XFont title = new XFont("Arial", 10, XFontStyle.Bold);
            XFont body = new XFont("Arial", 10, XFontStyle.Regular);

            int YcurrentPos = 742;

            gfx.DrawString("Firma: ________________________________________", title, XBrushes.Black,
            new XRect(-20, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopRight);
        }
        /// <summary>
        /// Right-aligned totals 50 points from the right edge: Subtotal at y 600, Extras at 612, an
        /// underline 1 point lower and a bold Total at 625. total is printed as passed and not
        /// recomputed, so callers must add subtotal and extras themselves.
        /// </summary>
        public static void InsertarTotal(XGraphics gfx, PdfPage page , double subtotal , double total , double extras)
        {
            XFont title = new XFont("Arial", 10, XFontStyle.Bold);
            XFont body = new XFont("Arial", 10, XFontStyle.Regular);
            var culture = new CultureInfo("es-MX", false);

            int YcurrentPos = 600;
            int YnextPos = 12;

           
            gfx.DrawString("Subtotal:        " + subtotal.ToString("C", culture), body, XBrushes.Black,
            new XRect(-50, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopRight);
            YcurrentPos += YnextPos;

            gfx.DrawString("Extras:          " + extras.ToString("C", culture), body, XBrushes.Black,
            new XRect(-50, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopRight);
            // Only one point down, so the underscores fall just below the Extras amount rather
            // than on a line of their own.
            YcurrentPos += 1;

            gfx.DrawString("__________", body, XBrushes.Black,
            new XRect(-50, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopRight);

            YcurrentPos += YnextPos;

            gfx.DrawString("Total:     " + total.ToString("C", culture), title, XBrushes.Black,
            new XRect(-50, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopRight);
        }
        /// <summary>
        /// A single bold Total line at y 600, right-aligned like InsertarTotal; the amount is
        /// printed exactly as passed, whatever the caller computed it from.
        /// </summary>
        public static void InsertarSoloTotal(XGraphics gfx, PdfPage page, double precioExtra)
        {
            var culture = new CultureInfo("es-MX", false);

            XFont title = new XFont("Arial", 10, XFontStyle.Bold);
            XFont body = new XFont("Arial", 10, XFontStyle.Regular);
            int YcurrentPos = 600;

            gfx.DrawString("Total:     " + precioExtra.ToString("C", culture), title, XBrushes.Black,
            new XRect(-50, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopRight);

        }
        /// <summary>
        /// Opens the privacy notice PDF from Assets under the working directory in import mode and
        /// appends each of its pages to the end of document; a missing or unreadable file throws
        /// and stops the caller before Save.
        /// </summary>
        public static void IncluirAvisoPrivacidad(XGraphics gfx, PdfPage page , PdfDocument document)
        {
            PdfDocument inputDocument = PdfReader.Open(Directory.GetCurrentDirectory() + "/" + "Assets/AVISO DE PRIVACIDAD.pdf", PdfDocumentOpenMode.Import);

            foreach (PdfPage inputPage in inputDocument.Pages)
            {
                document.AddPage(inputPage);
            }

        }
        /// <summary>
        /// Same import as IncluirAvisoPrivacidad for the regulations PDF; its pages are appended in
        /// their original order at the end of document.
        /// </summary>
        public static void IncluirReglamento( PdfDocument document, Client client)
        {
            PdfDocument inputDocument = PdfReader.Open(Directory.GetCurrentDirectory() + "/" + "Assets/REGLAMENTO.pdf", PdfDocumentOpenMode.Import);

            foreach (PdfPage inputPage in inputDocument.Pages)
            {
                document.AddPage(inputPage);
            }

        }
        /// <summary>
        /// Draws the room inventory checklist: centred title at y 130, column headings at 250, ten
        /// numbered items 20 points apart from y 280 with blanks for quantity and comments, and the
        /// reviewer's name at y 530 (last row at 460, plus 20 from the loop, plus 50).
        /// </summary>
        public static void InsertarInventario(string empleado , string tipoCuarto , XGraphics gfx, PdfPage page)
        {
            XFont title = new XFont("Arial", 10, XFontStyle.Bold);
            XFont body = new XFont("Arial", 10, XFontStyle.Regular);

            string tituloInventario = "Inventario de habitación";
            int YcurrentPos = 130;
            gfx.DrawString(tituloInventario, title, XBrushes.Black,
            new XRect(0, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopCenter);

            // The item list is fixed here and is the same for every room.
            List<string> inventario = new List<string>();

            inventario.Add("Televisión 32");
            inventario.Add("Modem Total Play");
            inventario.Add("Toalla grande");
            inventario.Add("Toalla de mano");
            inventario.Add("Toalla de pie");
            inventario.Add("Vaso de cristal");
            inventario.Add("Jarra");
            inventario.Add("Teléfono fijo");
            inventario.Add("Ropa de cama completa");
            inventario.Add("Controles");

            YcurrentPos = 250;

            gfx.DrawString("Artículo", title, XBrushes.Black,
            new XRect(40, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopLeft);
            gfx.DrawString("Cantidad", title, XBrushes.Black,
            new XRect(160, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopLeft);
            gfx.DrawString("Comentarios", title, XBrushes.Black,
            new XRect(320, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopLeft);

            YcurrentPos = 280;
            int YnextPos = 20;
             
            // Numbering starts at 1, so the first row prints as "1) Televisión 32".
            for (int i=0; i< inventario.Count;i++)
            {
                int p = i+1;

                gfx.DrawString(p.ToString() + ") " + inventario[i], body, XBrushes.Black,
                new XRect(20, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);

                gfx.DrawString("___", body, XBrushes.Black,
                    new XRect(180, YcurrentPos, page.Width, page.Height),
                    XStringFormats.TopLeft);
                gfx.DrawString("__________________________________________", body, XBrushes.Black,
                    new XRect(250, YcurrentPos, page.Width, page.Height),
                    XStringFormats.TopLeft);

                YcurrentPos += YnextPos;
            }

            YcurrentPos += 50;
            gfx.DrawString("Revisado por: " + empleado, body, XBrushes.Black,
            new XRect(20, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopLeft);
        }
        /// <summary>
        /// Appends one inventory page for a check-in to an existing document: header, folio dated
        /// now, the single-room row at y 190, the checklist and a signature. Nothing is saved here;
        /// the caller owns and saves the document.
        /// </summary>
        public static void CrearDocumentoInventario(string nombreEmpleado, string folio, Checkin checkin , PdfDocument document)
        {
            PdfPage page = document.AddPage();
            page.Size = PdfSharp.PageSize.Letter;

            XGraphics gfx = XGraphics.FromPdfPage(page);

            List<Setting> encabezados = Setting.GetOption("HOTEL_HEADER");

            XImage image = XImage.FromFile("Assets/img/logo-obnerex-bn.png");
            gfx.DrawImage(image, 40, 20, 80, 80);
            image.Dispose();
            InsertarTitulos(encabezados, gfx, page);

            InsertarFolio(folio, DateTime.Now, gfx, page);

            InsertarTablaCheckinUnico(checkin, gfx, page);

            InsertarInventario(nombreEmpleado , checkin.room.service.name ,gfx,page);

            InsertarFirma(gfx, page);


            InsertarNombreFormato(gfx, page, "Inventario Checkin");

            
        }
        /// <summary>
        /// Checkout overload with the same layout; it fills the room row from the Checkout's own
        /// fields and labels the page Inventario Checkout.
        /// </summary>
        public static void CrearDocumentoInventario(string nombreEmpleado, string folio, Checkout checkout, PdfDocument document)
        {
            PdfPage page = document.AddPage();
            page.Size = PdfSharp.PageSize.Letter;

            XGraphics gfx = XGraphics.FromPdfPage(page);

            List<Setting> encabezados = Setting.GetOption("HOTEL_HEADER");

            XImage image = XImage.FromFile("Assets/img/logo-obnerex-bn.png");
            gfx.DrawImage(image, 40, 20, 80, 80);
            image.Dispose();
            InsertarTitulos(encabezados, gfx, page);

            InsertarFolio(folio, DateTime.Now, gfx, page);

            InsertarTablaCheckoutUnico(checkout, gfx, page);

            InsertarInventario(nombreEmpleado, checkout.ServiceName, gfx, page);

            InsertarFirma(gfx, page);

            InsertarNombreFormato(gfx, page, "Inventario Checkout");

        }
        /// <summary>
        /// Receptionist line at y 650, left-aligned; every caller passes the logged-in user's name.
        /// </summary>
        public static void InsertarRecepcionista(string recepcionista, XGraphics gfx, PdfPage page)
        {
            XFont body = new XFont("Arial", 10, XFontStyle.Regular);
            int YcurrentPos = 650;

            gfx.DrawString("Recepcionista: " + recepcionista, body, XBrushes.Black,
            new XRect(20, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopLeft);
        }
        /// <summary>
        /// Comments heading at y 350 with a 560 x 140 wrapped text box below it, from y 362 to 502,
        /// filled white before the text is drawn.
        /// </summary>
        public static void InsertarComentarios(string comentarios , XGraphics gfx, PdfPage page)
        {
            XFont title = new XFont("Arial", 10, XFontStyle.Bold);
            XFont body = new XFont("Arial", 10, XFontStyle.Regular);

            int YcurrentPos = 350;
            int YnextPos = 12;

            gfx.DrawString("Comentarios", title, XBrushes.Black,
                new XRect(20, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);
            YcurrentPos += YnextPos;

            XTextFormatter tf = new XTextFormatter(gfx);
            XRect comentariosRect = new XRect(20, YcurrentPos, 560, 140);
            gfx.DrawRectangle(XBrushes.White, comentariosRect);
            tf.DrawString(comentarios, body, XBrushes.Black, comentariosRect, XStringFormats.TopLeft);
        }
        /// <summary>
        /// Builds and opens a PDF with one receipt page per extra service, each with the stay row,
        /// the service detail, optional notes, the total, a responsibility text, receptionist and
        /// signature. A valet parking form page follows the page of any service whose name contains
        /// "valet parking" in any letter case. An empty list produces a document with no pages.
        /// </summary>
        public static void CrearFormatoServicioExtra(
            List<Service> serviciosExtra, 
            string folio, 
            Checkin checkin, 
            string comentarios)
        {
            PdfDocument document = new PdfDocument();
            document.Info.Title = "Documento sin titulo";

            foreach (Service servicio in serviciosExtra)
            {
                PdfPage page = document.AddPage();
                page.Size = PdfSharp.PageSize.Letter;

                XGraphics gfx = XGraphics.FromPdfPage(page);

                // Header settings are read again for every page in the loop.
                List<Setting> encabezados = Setting.GetOption("HOTEL_HEADER");

                XImage image = XImage.FromFile("Assets/img/logo-obnerex-bn.png");
                gfx.DrawImage(image, 40, 20, 80, 80);
                image.Dispose();
                InsertarTitulos(encabezados, gfx, page);

                InsertarFolio(folio, DateTime.Now, gfx, page);

                InsertarTituloServicioExtra(gfx, page);

                InsertarTablaCheckinUnico(checkin, gfx, page);

                InsertarDetalleServicio(servicio, gfx, page);

                // Only an exactly empty CSnotes skips the comments box.
                if (servicio.CSnotes != "")
                {
                    InsertarComentarios(servicio.CSnotes, gfx, page);
                }
                // Persona adicional is billed per night, every other service per unit: 3 nights at
                // 150 give 450, 2 units at 80 give 160. InsertarDetalleServicio uses the same
                // split, so its row total matches this Total.
                double CostoTotal = 0;
                if (servicio.name == "Persona adicional")
                {
                     CostoTotal = servicio.days * servicio.currentCost;
                }
                else
                {
                    CostoTotal = servicio.currentCost * servicio.quantity;
                }
                InsertarSoloTotal(gfx, page, CostoTotal);

                InsertarTextoServicioExtra(servicio, gfx, page);

                InsertarRecepcionista(User.AuthUser.name, gfx, page);

                InsertarFirma(gfx, page);

                InsertarNombreFormato(gfx, page, "Recibo Servicio Extra");

                // Lowercased Contains accepts any casing and extra words around "valet parking",
                // while InsertarTextoServicioExtra matches only the exact name "Valet parking".
                if (servicio.name.ToLower().Contains("valet parking") )
                {
                    CrearFormatoValetParking(document, checkin.client.name, checkin.room.room_number);
                }
            }

            string currentdate = DateTime.Now.ToString("yyyy-MM-dd’T’HH’’mm’’ss");
            // The folio string goes into the name as given, followed by the timestamp.
            string filename = "servicioExtra" + folio + currentdate + ".pdf";

            try
            {
                File.Delete(filename);
            }
            catch
            {

            }

            try
            {
                document.Save(filename);
                Process.Start(Directory.GetCurrentDirectory() + "/" + filename);
            }
            catch
            {
                MessageBox.Show("No se pudo mostrar el PDF por que esta abierto el de un checkin anterior, cierralo para evitar este error");
            }
        }
        /// <summary>
        /// Draws the "Servicios Extra" heading at y 238 and a one-row table 24 points lower. The
        /// fourth column is Noches with days for Persona adicional and Cantidad with quantity for
        /// anything else, and Total is that value times currentCost.
        /// </summary>
        public static void InsertarDetalleServicio(Service servicio , XGraphics gfx, PdfPage page)
        {
            XFont body = new XFont("Arial", 10, XFontStyle.Regular);
            XFont title = new XFont("Arial", 10, XFontStyle.Bold);
            var culture = new CultureInfo("es-MX", false);

            int YcurrentPos = 238;
            int YnextPos = 12;

            gfx.DrawString("Servicios Extra", title, XBrushes.Black,
            new XRect(20, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopLeft);
            YcurrentPos += YnextPos*2;

            if (servicio.name == "Persona adicional")
            {

                string format = "Extra                                                Inicio                Fin                       Noches         C/U               Total";
                gfx.DrawString(format, title, XBrushes.Black,
                new XRect(20, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);
                YcurrentPos += YnextPos;

                gfx.DrawString(servicio.name, body, XBrushes.Black,
                    new XRect(20, YcurrentPos, page.Width, page.Height),
                    XStringFormats.TopLeft);

                gfx.DrawString(servicio.starts_at.ToString("dd MMM yyyy"), body, XBrushes.Black,
                    new XRect(175, YcurrentPos, page.Width, page.Height),
                    XStringFormats.TopLeft);

                gfx.DrawString(servicio.ends_at.ToString("dd MMM yyyy"), body, XBrushes.Black,
                    new XRect(245, YcurrentPos, page.Width, page.Height),
                    XStringFormats.TopLeft);

                gfx.DrawString(servicio.days.ToString(), body, XBrushes.Black,
                     new XRect(340, YcurrentPos, page.Width, page.Height),
                     XStringFormats.TopLeft);

                gfx.DrawString(servicio.currentCost.ToString("C", culture), body, XBrushes.Black,
                     new XRect(380, YcurrentPos, page.Width, page.Height),
                     XStringFormats.TopLeft);

                double total = servicio.days * servicio.currentCost;

                gfx.DrawString(total.ToString("C", culture), body, XBrushes.Black,
                    new XRect(440, YcurrentPos, page.Width, page.Height),
                    XStringFormats.TopLeft);


            }
            else
            {
                string format = "Extra                                                   Inicio                  Fin                 Cantidad        C/U              Total";
                gfx.DrawString(format, title, XBrushes.Black,
                new XRect(20, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);
                YcurrentPos += YnextPos;

                gfx.DrawString(servicio.name, body, XBrushes.Black,
                    new XRect(20, YcurrentPos, page.Width, page.Height),
                    XStringFormats.TopLeft);

                gfx.DrawString(servicio.starts_at.ToString("dd MMM yyyy"), body, XBrushes.Black,
                    new XRect(175, YcurrentPos, page.Width, page.Height),
                    XStringFormats.TopLeft);

                gfx.DrawString(servicio.ends_at.ToString("dd MMM yyyy"), body, XBrushes.Black,
                    new XRect(245, YcurrentPos, page.Width, page.Height),
                    XStringFormats.TopLeft);

                gfx.DrawString(servicio.quantity.ToString(), body, XBrushes.Black,
                     new XRect(340, YcurrentPos, page.Width, page.Height),
                     XStringFormats.TopLeft);

                gfx.DrawString(servicio.currentCost.ToString("C", culture), body, XBrushes.Black,
                     new XRect(380, YcurrentPos, page.Width, page.Height),
                     XStringFormats.TopLeft);

                double total = servicio.quantity* servicio.currentCost ;

                gfx.DrawString(total.ToString("C", culture), body, XBrushes.Black,
                    new XRect(440, YcurrentPos, page.Width, page.Height),
                    XStringFormats.TopLeft);
            }
           
        }
        /// <summary>
        /// Centred 12pt "Servicio Extra" title at y 130, the same height the inventory title uses
        /// on inventory pages.
        /// </summary>
        public static void InsertarTituloServicioExtra(XGraphics gfx, PdfPage page)
        {
            int YcurrentPos = 130;
            XFont title = new XFont("Arial", 12, XFontStyle.Bold);

            gfx.DrawString("Servicio Extra", title, XBrushes.Black,
            new XRect(0, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopCenter);
        }
        /// <summary>
        /// Picks a responsibility text by exact service name and wraps it in a 560 x 140 box at y
        /// 680. Only Persona adicional, Plancha, Cobertor and Valet parking have a text; any other
        /// name leaves the box white and empty.
        /// </summary>
        public static void InsertarTextoServicioExtra(Service servicio , XGraphics gfx, PdfPage page)
        {
            string texto = "";

            var culture = new CultureInfo("es-MX", false);
            

            if (servicio.name == "Persona adicional")
            {
                int noches = servicio.days;
                // The amount in this text is 150 per night written into the sentence, not
                // servicio.currentCost: 4 nights give $600.00 in es-MX format.
                double total = noches*150;
                texto = "Acepto cobro de $150 pesos por el total de " + noches.ToString() + " noches dando un total de " + total.ToString("C", culture)  +" por concepto de persona adicional, me comprometo a entregar colchoneta, toalla y ropa de cama en las condiciones recibidas en caso de lo contrario me haré acreedor a una multa de $1000 pesos";
            }
            else if (servicio.name == "Plancha")
            {
                texto = "Me comprometo a entregar la plancha y burro en las condiciones que se me fue entregado, de lo contrario me haré acreedor a una multa de $1000 pesos";
            }
            else if (servicio.name == "Cobertor")
            {
                texto = "Me comprometo a entregar cobertor adicional  en las condiciones recibidas en caso de lo contrario me haré acreedor a una multa de $1000 pesos ";
            }
            else if (servicio.name == "Valet parking")
            {
                texto = "Acepto cobro de $200 pesos por el concepto de auto adicional ";
            }

            XFont body = new XFont("Arial", 10, XFontStyle.Regular);
            XTextFormatter tf = new XTextFormatter(gfx);
            XRect responsiva = new XRect(20, 680, 560, 140);
            gfx.DrawRectangle(XBrushes.White, responsiva);

            tf.DrawString(texto, body, XBrushes.Black, responsiva, XStringFormats.TopLeft);
        }
        /// <summary>
        /// Appends a valet parking page: header, a car diagram scaled to 500 x 400 at (50,120), the
        /// owner form from y 560, then a lower section with the logo at 64 x 64, a two-line title
        /// and a short second form at x 260 from y 700.
        /// </summary>
        public static void CrearFormatoValetParking(PdfDocument document, string nombre, string numCuarto)
        {
            PdfPage page = document.AddPage();
            page.Size = PdfSharp.PageSize.Letter;

            XGraphics gfx = XGraphics.FromPdfPage(page);

            List<Setting> encabezados = Setting.GetOption("HOTEL_HEADER");

            XImage image = XImage.FromFile("Assets/img/logo-obnerex-bn.png");
            gfx.DrawImage(image, 40, 20, 80, 80);
            // The logo is kept open here because the same image is drawn again near the bottom of
            // this page, and it is disposed only after that second draw.
            InsertarTitulos(encabezados, gfx, page);


            // The car diagram is loaded from Assets relative to the working directory and disposed
            // once drawn.
            XImage imagenCarro = XImage.FromFile("Assets/img/esquema-carros.jpg");
            gfx.DrawImage(imagenCarro, 50, 120, 500, 400);
            imagenCarro.Dispose();

            InsertarFormularioValet(gfx, page, nombre, numCuarto);

            gfx.DrawImage(image, 20, 700, 64, 64);
            image.Dispose();
            InsertarTituloValet(gfx, page);
            InsertarSegundoFormulario(gfx, page, numCuarto);
        }
        /// <summary>
        /// Two 16pt lines at y 715 and 735, placed to the right of the small logo drawn at x 20.
        /// </summary>
        public static void InsertarTituloValet(XGraphics gfx, PdfPage page)
        {
            XFont util = new XFont("Arial", 16, XFontStyle.Regular);

            gfx.DrawString("Hotel del Club Central", util, XBrushes.Black,
            new XRect(100, 715, page.Width, page.Height),
            XStringFormats.TopLeft);

            gfx.DrawString("Ciudad de México", util, XBrushes.Black,
            new XRect(105, 735, page.Width, page.Height),
            XStringFormats.TopLeft);
        }
        /// <summary>
        /// Owner form in 16-point steps from y 560: owner and room on one line, blanks for vehicle,
        /// color and plates, observation lines, and a final line at y 672 stamped with the current
        /// date and time.
        /// </summary>
        public static void InsertarFormularioValet(XGraphics gfx, PdfPage page, string nombre , string numCuarto)
        {
            XFont util = new XFont("Arial", 10, XFontStyle.Regular);

            int YcurrentPos = 560;
            int YnextPos = 16;

            gfx.DrawString("Propietario: " + nombre , util, XBrushes.Black,
            new XRect(20, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopLeft);
            gfx.DrawString("Número de habitación: " + numCuarto, util, XBrushes.Black,
            new XRect(390, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopLeft);
            
            YcurrentPos += YnextPos;

            gfx.DrawString("Vehículo  _______________________________________", util, XBrushes.Black,
            new XRect(20, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopLeft);
            gfx.DrawString("Color  _________________", util, XBrushes.Black,
            new XRect(292, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopLeft);
            gfx.DrawString("Placas  ________________", util, XBrushes.Black,
            new XRect(420, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopLeft);

            YcurrentPos += YnextPos;

            gfx.DrawString("Observaciones   ______________________________________________________________________________________", util, XBrushes.Black,
            new XRect(20, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopLeft);

            YcurrentPos += YnextPos;

            gfx.DrawString(" ___________________________________________________________________________________________________", util, XBrushes.Black,
            new XRect(20, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopLeft);

            YcurrentPos += YnextPos;

            gfx.DrawString(" ___________________________________________________________________________________________________", util, XBrushes.Black,
            new XRect(20, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopLeft);

            YcurrentPos += YnextPos;

            gfx.DrawString(" ______________________________________________________", util, XBrushes.Black,
            new XRect(20, YcurrentPos, page.Width, page.Height),
             XStringFormats.TopLeft);

            YcurrentPos += YnextPos;

            gfx.DrawString(" ______________________________________________________  ____________________________________________", util, XBrushes.Black,
            new XRect(20, YcurrentPos, page.Width, page.Height),
             XStringFormats.TopLeft);

            YcurrentPos += YnextPos;

            // DateTime.Now.ToString() uses the current culture's default date and time pattern.
            gfx.DrawString("Fecha y hora: " + DateTime.Now.ToString() + "                                                                              Valet Parking", util, XBrushes.Black,
            new XRect(20, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopLeft);


        }
        /// <summary>
        /// Second form at x 260, in 16-point steps from y 700 to 748, repeating the date and time,
        /// the room number and blanks for vehicle and plates.
        /// </summary>
        public static void InsertarSegundoFormulario(XGraphics gfx, PdfPage page, string numCuarto)
        {
            XFont util = new XFont("Arial", 10, XFontStyle.Regular);

            int YcurrentPos = 700;
            int YnextPos = 16;

            gfx.DrawString("Fecha y hora: " + DateTime.Now.ToString(), util, XBrushes.Black,
            new XRect(260, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopLeft);

            YcurrentPos += YnextPos;

            gfx.DrawString("Número de habitación: " + numCuarto, util, XBrushes.Black,
            new XRect(260, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopLeft);

            YcurrentPos += YnextPos;

            gfx.DrawString("Vehículo  ___________________________  ______________________", util, XBrushes.Black,
            new XRect(260, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopLeft);

            YcurrentPos += YnextPos;

            gfx.DrawString("Placas   ____________________________              Valet Parking    ", util, XBrushes.Black,
            new XRect(260 ,YcurrentPos, page.Width, page.Height),
            XStringFormats.TopLeft);

        }
        /// <summary>
        /// Checkout receipt: header, folio from the reservation id dated now, the stay row, the
        /// deposits line, optional comments, receptionist, a Total equal to deposito, signature and
        /// form name, saved as checkout plus id plus timestamp and then opened.
        /// </summary>
        public static void Checkout(Checkout checkout, string empleado ,string notas , double deposito)
        {
            PdfDocument document = new PdfDocument();
            document.Info.Title = "Documento sin titulo";
            PdfPage page = document.AddPage();

            page.Size = PdfSharp.PageSize.Letter;

            XGraphics gfx = XGraphics.FromPdfPage(page);

            List<Setting> encabezados = Setting.GetOption("HOTEL_HEADER");
            
            XImage image = XImage.FromFile("Assets/img/logo-obnerex-bn.png");
            gfx.DrawImage(image, 40, 20, 80, 80);
            image.Dispose();
            InsertarTitulos(encabezados, gfx, page);

            // The reservation id is zero-padded to six characters by InsertarFolio.
            InsertarFolio(checkout.ReservationId.ToString(), DateTime.Now, gfx, page);

            InsertarTablaCheckoutUnico(checkout, gfx, page);

            // Mode 2 lists only the deposits line under the refund heading.
            InsertarConceptosCheckout(2, checkout.Cost, deposito, gfx, page);

            if (notas != "")
            {
                InsertarComentarios(notas, gfx, page);
            }

            InsertarRecepcionista(User.AuthUser.name, gfx, page);

            // The Total shown is the deposit amount alone.
            InsertarSoloTotal(gfx, page, deposito);

            InsertarFirma(gfx, page);

            InsertarNombreFormato(gfx, page, "Recibo Checkout");

            string currentdate = DateTime.Now.ToString("yyyy-MM-dd’T’HH’’mm’’ss");
            string filename = "checkout" + checkout.ReservationId.ToString() + currentdate + ".pdf";

            try
            {
                File.Delete(filename);
            }
            catch
            {

            }

            try
            {
                document.Save(filename);
                Process.Start(Directory.GetCurrentDirectory() + "/" + filename);
            }
            catch
            {
                MessageBox.Show("No se pudo mostrar el PDF por que esta abierto el de un checkin anterior, cierralo para evitar este error");
            }

        }
        /// <summary>
        /// Checkout with refund: mode 1 lists both the refund and the deposits, and the totals
        /// block shows the refund as Subtotal, the deposit as Extras and their sum as Total, e.g. a
        /// 500 refund and a 300 deposit print a Total of $800.00.
        /// </summary>
        public static void CheckoutConDevolucion(Checkout checkout, double cantidadRegresar, string empleado, string notas, double deposito)
        {
            PdfDocument document = new PdfDocument();
            document.Info.Title = "Documento sin titulo";
            PdfPage page = document.AddPage();

            page.Size = PdfSharp.PageSize.Letter;

            XGraphics gfx = XGraphics.FromPdfPage(page);

            List<Setting> encabezados = Setting.GetOption("HOTEL_HEADER");
            
            XImage image = XImage.FromFile("Assets/img/logo-obnerex-bn.png");
            gfx.DrawImage(image, 40, 20, 80, 80);
            image.Dispose();
            InsertarTitulos(encabezados, gfx, page);

            InsertarFolio(checkout.ReservationId.ToString(), DateTime.Now, gfx, page);

            InsertarTablaCheckoutUnico(checkout, gfx, page);

            InsertarConceptosCheckout(1, cantidadRegresar, deposito, gfx, page);

            if (notas != "")
            {
                InsertarComentarios(notas, gfx, page);
            }

            InsertarRecepcionista(User.AuthUser.name, gfx, page);

            // The sum is computed here because InsertarTotal prints total as given.
            InsertarTotal(gfx, page, cantidadRegresar, deposito+cantidadRegresar, deposito);

            InsertarFirma(gfx, page);

            InsertarNombreFormato(gfx, page, "Recibo Checkout con Devolución");

            string currentdate = DateTime.Now.ToString("yyyy-MM-dd’T’HH’’mm’’ss");
            string filename = "checkOutDevolucion" + checkout.ReservationId.ToString() + currentdate + ".pdf";

            try
            {
                File.Delete(filename);
            }
            catch
            {

            }

            try
            {
                document.Save(filename);
                Process.Start(Directory.GetCurrentDirectory() + "/" + filename);
            }
            catch
            {
                MessageBox.Show("No se pudo mostrar el PDF por que esta abierto el un checkin anterior, cierralo para evitar este error");
            }

        }
        /// <summary>
        /// Standalone checkout inventory: a new document whose only page is the checkout inventory
        /// sheet. Its file name uses the same checkout prefix and id as the Checkout receipt, so
        /// only the timestamp tells the two files apart.
        /// </summary>
        public static void InventarioCheckout(Checkout checkout, string empleado)
        {
            PdfDocument document = new PdfDocument();
            document.Info.Title = "Documento sin titulo";
            CrearDocumentoInventario(empleado, checkout.ReservationId.ToString(), checkout, document);

            string currentdate = DateTime.Now.ToString("yyyy-MM-dd’T’HH’’mm’’ss");
            string filename = "checkout" + checkout.ReservationId.ToString() + currentdate + ".pdf";

            try
            {
                File.Delete(filename);
            }
            catch
            {

            }

            try
            {
                document.Save(filename);
                Process.Start(Directory.GetCurrentDirectory() + "/" + filename);
            }
            catch
            {
                MessageBox.Show("No se pudo mostrar el PDF por que esta abierto el de un checkin anterior, cierrelo para evitar este error");
            }


        }
        /// <summary>
        /// Concepts table from y 238 with amounts at x 122. modo 1 prints Devolución with cantidad
        /// and Depósitos with deposito; modo 2 prints only Depósitos; any other value draws
        /// nothing.
        /// </summary>
        public static void InsertarConceptosCheckout(int modo , double cantidad , double deposito , XGraphics gfx , PdfPage page)
        {
            XFont util = new XFont("Arial", 10, XFontStyle.Regular);
            XFont title = new XFont("Arial", 10, XFontStyle.Bold);
            var culture = new CultureInfo("es-MX", false);

            int YcurrentPos = 238;
            int YnextPos = 12;

            if (modo == 1)
            {
                gfx.DrawString("Devolución de dinero", title, XBrushes.Black,
                new XRect(20, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);
                YcurrentPos += YnextPos;

                string format = "Concepto                         Total";
                gfx.DrawString(format, title, XBrushes.Black,
               new XRect(20, YcurrentPos, page.Width, page.Height),
               XStringFormats.TopLeft);
                YcurrentPos += YnextPos;

                gfx.DrawString("Devolución", util, XBrushes.Black,
                new XRect(20, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);

                gfx.DrawString(cantidad.ToString("C", culture), util, XBrushes.Black,
                new XRect(122, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);
                YcurrentPos += YnextPos;

                gfx.DrawString("Depósitos", util, XBrushes.Black,
                new XRect(20, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);
                gfx.DrawString(deposito.ToString("C", culture), util, XBrushes.Black,
                new XRect(122, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);
            }
            if (modo == 2)
            {
                gfx.DrawString("Devolución de dinero", title, XBrushes.Black,
                new XRect(20, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);
                YcurrentPos += YnextPos;

                string format = "Concepto                         Total";
                gfx.DrawString(format, title, XBrushes.Black,
               new XRect(20, YcurrentPos, page.Width, page.Height),
               XStringFormats.TopLeft);
                YcurrentPos += YnextPos;
  
                gfx.DrawString("Depósitos", util, XBrushes.Black,
                new XRect(20, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);
                gfx.DrawString(deposito.ToString("C", culture), util, XBrushes.Black,
                new XRect(122, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);
            }
        }
        /// <summary>
        /// Appends a deposit-only receipt page to an existing document: folio from the first
        /// check-in's reservation id, client data, the deposit table, optional comments, a Total of
        /// unit price times count, receptionist, refund notice and signature. An empty checkins
        /// list throws at checkins[0].
        /// </summary>
        public static void ReciboSoloDeposito(
            Client client,
            ObservableCollection<Checkin> checkins,
            string notes,
            int cantidadDepositos,
            PdfDocument document)
        {
            PdfPage page = document.AddPage();

            page.Size = PdfSharp.PageSize.Letter;

            XGraphics gfx = XGraphics.FromPdfPage(page);

            List<Setting> encabezados = Setting.GetOption("HOTEL_HEADER");

            XImage image = XImage.FromFile("Assets/img/logo-obnerex-bn.png");
            gfx.DrawImage(image, 40, 20, 80, 80);
            image.Dispose();
            InsertarTitulos(encabezados, gfx, page);

            // The folio on this page is the reservation id, not the folio number the calling
            // check-in receipt printed.
            InsertarFolio(checkins[0].reservation.id.ToString(), DateTime.Now, gfx, page);

            InsertarInfoCliente(client, gfx, page);

            List<Service> deposito = Service.SearchByName("Deposito");
            double precioDeposito = 0;
            if (client.isImss)
            {
                precioDeposito = deposito[0].cost_imss;
            }
            else
            {
                precioDeposito = deposito[0].cost_tourist;
            }

            // Example: an IMSS unit price of 250 and 3 deposits give 750, matching the row total
            // drawn by InsertarDetalleSoloDeposito.
            double CostoFinal = precioDeposito * cantidadDepositos;

            InsertarDetalleSoloDeposito(gfx, page, precioDeposito, cantidadDepositos);

            if (notes != "")
            {
                InsertarComentarios(notes, gfx, page);
            }


            InsertarSoloTotal(gfx, page, CostoFinal);

            InsertarRecepcionista(User.AuthUser.name, gfx, page);

            InsertarLeyenda(gfx, page);
            InsertarFirma(gfx, page);


            InsertarNombreFormato(gfx, page, "Recibo Depósito");
        }
        /// <summary>
        /// Centred "Recibo de depósitos" at y 195, then a column header at 219 and one Depósito row
        /// at 231 with count, unit price and their product. habitaciones is a double, so a count of
        /// 3 still prints as "3".
        /// </summary>
        public static void InsertarDetalleSoloDeposito(XGraphics gfx, PdfPage page, double costoDeposito, double habitaciones)
        {
            XFont body = new XFont("Arial", 10, XFontStyle.Regular);
            XFont title = new XFont("Arial", 10, XFontStyle.Bold);

            int YcurrentPos = 195;
            int YnextPos = 12;

            string format = "Recibo de depósitos";
            var culture = new CultureInfo("es-MX", false);

            gfx.DrawString(format, title, XBrushes.Black,
                new XRect(0, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopCenter);

            YcurrentPos += YnextPos*2;

            string format2 = "Concepto              Cantidad          C/U            Total";
            gfx.DrawString(format2, title, XBrushes.Black,
            new XRect(20, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopLeft);
            YcurrentPos += YnextPos;

            gfx.DrawString("Depósito", body, XBrushes.Black,
                new XRect(20, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);

            gfx.DrawString(habitaciones.ToString(), body, XBrushes.Black,
                new XRect(122, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);

            gfx.DrawString(costoDeposito.ToString("C", culture), body, XBrushes.Black,
                new XRect(165, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);

            double total = costoDeposito * habitaciones;

            gfx.DrawString(total.ToString("C", culture), body, XBrushes.Black,
                new XRect(220, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);
        }
        /// <summary>
        /// Bold Pagado label right-aligned 50 points from the edge, in line with the totals block,
        /// at y 640.
        /// </summary>
        public static void InsertarLeyendaPagado(XGraphics gfx, PdfPage page)
        {
            XFont title = new XFont("Arial", 10, XFontStyle.Bold);

            int YcurrentPos = 640;
            gfx.DrawString("Pagado", title, XBrushes.Black,
            new XRect(-50, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopRight);

        }
        /// <summary>
        /// Form name in gray 10pt at the bottom left, y 742; it is what tells the printed sheet
        /// types apart.
        /// </summary>
        public static void InsertarNombreFormato(XGraphics gfx, PdfPage page , string nombre)
        {
            XFont small = new XFont("Arial", 10, XFontStyle.Regular);
            int YcurrentPos = 742;


            gfx.DrawString(nombre, small, XBrushes.Gray,
            new XRect(20, YcurrentPos, page.Width, page.Height),
            XStringFormats.TopLeft);
        }


        /// <summary>
        /// Balance adjustment receipt: header, client data, a one-row table labelled Devolución or
        /// Cobro, comments that are drawn even when empty, receptionist, a Total equal to cantidad,
        /// signature and form name. It has no folio, and the file name is recibo plus the
        /// timestamp.
        /// </summary>
        public static void CrearReciboDevolucionCobro(Client cliente, double cantidad , bool devolucion , string comentarios)
        {
            PdfDocument document = new PdfDocument();

            PdfPage page = document.AddPage();

            page.Size = PdfSharp.PageSize.Letter;
            
            XGraphics gfx = XGraphics.FromPdfPage(page);

            List<Setting> encabezados = Setting.GetOption("HOTEL_HEADER");
            
            XImage image = XImage.FromFile("Assets/img/logo-obnerex-bn.png");
            gfx.DrawImage(image, 40, 20, 80, 80);
            image.Dispose();
            InsertarTitulos(encabezados, gfx, page);
           

            // Client data starts at y 120, above the adjustment title that InsertarTablaAjustes
            // places at y 200.
            InsertarInfoCliente(cliente, gfx, page);

            InsertarTablaAjustes(devolucion, cantidad, gfx, page);

            InsertarComentarios(comentarios, gfx, page);

            InsertarRecepcionista(User.AuthUser.name, gfx, page);

            InsertarSoloTotal(gfx, page, cantidad);

            InsertarFirma(gfx, page);

            InsertarNombreFormato(gfx, page, "Recibo de ajuste");

            string currentdate = DateTime.Now.ToString("yyyy-MM-dd’T’HH’’mm’’ss");
            string filename = "recibo" + currentdate + ".pdf";
            try
            {
                File.Delete(filename);
            }
            catch
            {

            }

            try
            {
                document.Save(filename);
                Process.Start(Directory.GetCurrentDirectory() + "/" + filename);
            }
            catch
            {
                MessageBox.Show("No se pudo mostrar el PDF por que esta abierto el de un checkin anterior, cierralo para evitar este error");
            }
        }

        /// <summary>
        /// Draws today's date right-aligned at y 50, the same spot InsertarFolio uses for its date,
        /// a centred title at y 200, then heading, column header and one row in 16-point steps from
        /// y 238.
        /// </summary>
        public static void InsertarTablaAjustes(bool devolucion, double cantidad  , XGraphics gfx, PdfPage page)
        {
            XFont body = new XFont("Arial", 10, XFontStyle.Regular);
            XFont title = new XFont("Arial", 10, XFontStyle.Bold);
            XFont small = new XFont("Arial", 12, XFontStyle.Bold);

            int YcurrentPos = 238;
            int YnextPos = 16;
            var culture = new CultureInfo("es-MX", false);

            gfx.DrawString("Fecha: " + DateTime.Now.ToString("dd MMM yyyy"), body, XBrushes.Black,
            new XRect(-20, 50, page.Width, page.Height),
            XStringFormats.TopRight);

            gfx.DrawString("Recibo de ajuste", small, XBrushes.Black,
            new XRect(0, 200, page.Width, page.Height),
            XStringFormats.TopCenter);

            gfx.DrawString("Ajuste de saldo", title, XBrushes.Black,
                new XRect(20, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);
            YcurrentPos += YnextPos;
            string format = "Tipo de movimiento                Total";
            gfx.DrawString(format, title, XBrushes.Black,
           new XRect(20, YcurrentPos, page.Width, page.Height),
           XStringFormats.TopLeft);
            YcurrentPos += YnextPos;
            
            // The two conditions are complementary, so exactly one row is drawn and the amount is
            // the same cantidad in both cases.
            if (devolucion)
            {
                gfx.DrawString("Devolución", body, XBrushes.Black,
                new XRect(20, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);
                gfx.DrawString(cantidad.ToString("C", culture), body, XBrushes.Black,
                new XRect(150, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);
            }
            if (!devolucion)
            {
                gfx.DrawString("Cobro", body, XBrushes.Black,
                new XRect(20, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);
                gfx.DrawString(cantidad.ToString("C", culture), body, XBrushes.Black,
                new XRect(150, YcurrentPos, page.Width, page.Height),
                XStringFormats.TopLeft);
            }
        }
    }
}
