using ArcGIS.Core.Geometry;
using FarPoint.Win.Spread;
using Xunit;
using ZentaRio.HaMapSrv;

/// <summary>
/// The attribute editor of the domain (Edit Domain): junctions J1, J2 and pipe P1 between them in the model tables,
/// J2 and P1 in the domain.
/// </summary>
[Collection("Host")]
public class AttributeEditorTests
{
    /// <summary>The cell of a row under the column whose header starts with the text.</summary>
    static Cell Cell(SheetView sheet, int row, string header) =>
        sheet.Cells[row, Enumerable.Range(0, sheet.ColumnCount).First(c => sheet.ColumnHeader.Columns[c].Label.StartsWith(header))];

    [Fact]
    public async Task TheDomainEditorShowsTheDomainsElementsFromTheirTables()
    {
        await Host.Project(("Junction", "J1", Host.Pt(0, 0)), ("Junction", "J2", Host.Pt(100, 0)),
            ("Pipe", "P1", PolylineBuilderEx.CreatePolyline(new[] { Host.Pt(0, 0), Host.Pt(100, 0) }, Host.Sr)));
        // The model tables (geometry 51/40, junction 35, pipe 63, demand 16, pipe hydraulics 66) and the domain (19, 18).
        Host.Table(51, new object[] { "ID", "J1", "X", 0.0, "Y", 0.0 }, new object[] { "ID", "J2", "X", 100.0, "Y", 0.0 });
        Host.Table(35, new object[] { "ID", "J1", "DESCRIPT", "Source" }, new object[] { "ID", "J2", "DESCRIPT", "Café corner" });
        Host.Table(40, new object[] { "ID", "P1", "FROM", "J1", "TO", "J2" });
        Host.Table(63, new object[] { "ID", "P1", "DESCRIPT", "Main" });
        Host.Table(16, new object[] { "ID", "J1" }, new object[] { "ID", "J2" });
        Host.Table(66, new object[] { "ID", "P1", "DIAMETER", 150.0 });
        Host.Table(19, new object[] { "ID", "J2" });
        Host.Table(18, new object[] { "ID", "P1" });

        Host.Dialog<frmAttributeEditor>(() => _ = mdlEditAttribute.EditDomain(), frm =>
        {
            var junctions = frm.spd[0].ActiveSheet;
            Assert.Equal(1, junctions.RowCount);
            Assert.Equal(("J2", "100", "Café corner"), (junctions.Cells[0, 1].Text, junctions.Cells[0, 2].Text, Cell(junctions, 0, "Description").Text));
            var pipes = frm.spd[5].ActiveSheet;
            Assert.Equal(1, pipes.RowCount);
            Assert.Equal(("P1", "J1", "J2", "Main", 150.0), (pipes.Cells[0, 1].Text, pipes.Cells[0, 2].Text, pipes.Cells[0, 3].Text,
                Cell(pipes, 0, "Description").Text, Convert.ToDouble(Cell(pipes, 0, "Diameter").Value)));
        });
    }
}
