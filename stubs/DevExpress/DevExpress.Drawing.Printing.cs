// Stand-in of DevExpress for building and running Program: paper kinds of report documents.
namespace DevExpress.Drawing.Printing
{
    public enum DXPaperKind { Custom = 0, Letter = 1, Legal = 5, A3 = 8, A4 = 9, A5 = 11, Tabloid = 3 }

    internal static class PaperSizes
    {
        /// <summary>Portrait size in hundredths of an inch; null for Custom.</summary>
        internal static Size? Of(DXPaperKind kind) => kind switch
        {
            DXPaperKind.Letter => new Size(850, 1100),
            DXPaperKind.Legal => new Size(850, 1400),
            DXPaperKind.Tabloid => new Size(1100, 1700),
            DXPaperKind.A3 => new Size(1169, 1654),
            DXPaperKind.A4 => new Size(827, 1169),
            DXPaperKind.A5 => new Size(583, 827),
            _ => null
        };
    }
}
