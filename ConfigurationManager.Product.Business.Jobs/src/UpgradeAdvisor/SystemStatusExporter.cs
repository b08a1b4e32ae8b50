/*
 * Writes the collected upgrade advisor results to a PDF file when the job commits. Commit passes
 * the export path to Export, which flattens the collection into a five-column DataTable and then
 * renders that table with iTextSharp. The rendering emits one header cell whenever the item type
 * changes, followed by four small-font value cells per row. A Footer page-event handler stamps the
 * current date near the bottom of each page as it ends.
 */
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Product.Business.Jobs.Readers;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;

namespace ConfigurationManager.Product.Business.Jobs.UpgradeAdvisor
{
    [Export("JobsNameSpace", typeof(ReaderJobBase))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    internal class SystemStatusExporter : ReaderJobBase
    {
        public SystemStatusExporter(string jobNameSpace, string jobName, IList<ConfigurationManager.Business.Core.Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
        }

        public SystemStatusExporter(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName)
        {
        }

        /// <summary>
        /// exportPath is used as the full file name, not a folder. Success is returned unless an
        /// exception escapes Export.
        /// </summary>
        public override ErrorResponse Commit(ComponentCollection<Component> componentCollection, string exportPath, CancellationTokenSource cts)
        {
            Export(exportPath, componentCollection, cts);
            return ErrorResponse.Success;
        }

        public void Export(string exportFilePath, ComponentCollection<Component> collection, CancellationTokenSource cts)
        {
            DataTable dtDetails = ConvertToDataTable(collection);
            ExportToPdf(dtDetails, exportFilePath, cts);
        }

        /// <summary>
        /// Flattens every item of every component into one row, except the "SourceAndTargetVersion"
        /// component the view adds to the collection (the view's grid skips it too). The row's Type
        /// is the item name, and the four value columns come from the item's first four attributes
        /// by position, so each item must have at least four attributes.
        /// </summary>
        public DataTable ConvertToDataTable(ComponentCollection<Component> collection)
        {
            DataTable dtDetails = new DataTable();
            dtDetails.Columns.Add("Type");
            dtDetails.Columns.Add("DataName");
            dtDetails.Columns.Add("DataValue");
            dtDetails.Columns.Add("ExpectedValue");
            dtDetails.Columns.Add("ExpectedProcedure");

            foreach (Component component in collection.Components.Where(c => !c.Type.Equals("SourceAndTargetVersion", StringComparison.OrdinalIgnoreCase)))
            {
                foreach (ComponentItem item in component.ComponentItems)
                {
                        DataRow dr = dtDetails.NewRow();
                        dr["Type"] = item.Name;
                        // DBNull.Value.ToString() gives an empty string, so a null attribute value
                        // becomes empty text in the cell.
                        dr["DataName"] = item.Attributes[0].Value ?? System.DBNull.Value.ToString();
                        dr["DataValue"] = item.Attributes[1].Value ?? System.DBNull.Value.ToString();
                        dr["ExpectedValue"] = item.Attributes[2].Value ?? System.DBNull.Value.ToString();
                        dr["ExpectedProcedure"] = item.Attributes[3].Value ?? System.DBNull.Value.ToString();
                        dtDetails.Rows.Add(dr);
                }
            }

            return dtDetails;
        }

        public void ExportToPdf(DataTable dt, string FilePath, CancellationTokenSource cts)
        {
            Document doc = new Document();
            // FileMode.Create truncates any existing file at this path before the PDF is written
            // into it.
            PdfWriter pdfWriter = PdfWriter.GetInstance(doc, new FileStream(FilePath, FileMode.Create));
            doc.Open();

            Font font = FontFactory.GetFont("Helvetica", 5f);
            // The footer handler is attached before any content is added, so OnEndPage runs for
            // every page, including the last one ended by doc.Close.
            pdfWriter.PageEvent = new Footer();
            // The Type column is not rendered as a column, so the five DataTable columns give four
            // table columns: DataName, DataValue, ExpectedValue and ExpectedProcedure.
            PdfPTable pdfTable = new PdfPTable(dt.Columns.Count - 1);

            float[] colWidth = new float[pdfTable.NumberOfColumns];
            for (int i = 0; i < colWidth.Count(); i++)
            {
                // Widths are relative, so four equal values split the full width into equal
                // quarters.
                colWidth[i] = 4f;
            }
            pdfTable.SetWidths(colWidth);
            pdfTable.WidthPercentage = 100;

            string headerType = string.Empty;
            foreach (DataRow dr in dt.Rows)
            {
                if (dt.Rows.Count > 0)
                {
                    string drType = dr[0].ToString();
                    // A header is emitted on each change of type, not once per type, so rows must
                    // arrive grouped: types A, A, B, A print headers A, B, A. The first row always
                    // gets a header because headerType starts empty.
                    if (string.IsNullOrEmpty(headerType) || !drType.Equals(headerType))
                    {
                        headerType = dr[0].ToString();
                        // The header cell uses the default font, which is larger than the 5pt
                        // Helvetica of the value cells.
                        PdfPCell pdfCell = new PdfPCell(new Phrase(headerType));
                        pdfCell.Colspan = dt.Columns.Count;
                        pdfTable.AddCell(pdfCell);
                    }

                    pdfTable.AddCell(new Phrase(dr[1].ToString(), font));
                    pdfTable.AddCell(new Phrase(dr[2].ToString(), font));
                    pdfTable.AddCell(new Phrase(dr[3].ToString(), font));
                    pdfTable.AddCell(new Phrase(dr[4].ToString(), font));
                }
            }

            // The table is added in one call after all its rows are built, and a table longer than
            // a page flows onto further pages.
            doc.Add(pdfTable);
            doc.Close();
        }
    }

    /// <summary>
    /// Page-event handler that draws the date the page is written, in the current culture's short
    /// date format, at a fixed spot near the bottom of the page.
    /// </summary>
    public class Footer : PdfPageEventHelper 
    {
        //override event method OnEndPage
        public override void OnEndPage(PdfWriter writer, iTextSharp.text.Document doc)
        {
            PdfPTable footerTbl;
            PdfPCell fcell;
            // Only the date part is kept, so the time of day is dropped before formatting.
            DateTime footerDate = DateTime.Now;
            footerDate = footerDate.Date;
            //set footer
            Paragraph footer = new Paragraph(footerDate.ToShortDateString(), FontFactory.GetFont("Times", 10, iTextSharp.text.Font.NORMAL));
            footer.Alignment = Element.ALIGN_RIGHT;

            footerTbl = new PdfPTable(1);
            // WriteSelectedRows draws at absolute coordinates and needs TotalWidth set, which here
            // is 300 points.
            footerTbl.TotalWidth = 300;

            //Set footer align center/centre
            footerTbl.HorizontalAlignment = Element.ALIGN_CENTER;
            fcell = new PdfPCell(footer);
            fcell.Border = 0;//write print date without border
            fcell.PaddingLeft = 10; //set left padding
            footerTbl.AddCell(fcell);
            // Rows 0 to -1 selects every row, and the point (415, 30) is measured from the page's
            // bottom-left corner.
            footerTbl.WriteSelectedRows(0, -1, 415, 30, writer.DirectContent);
        }
    }
}
