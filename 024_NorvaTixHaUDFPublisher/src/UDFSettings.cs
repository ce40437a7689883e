using System;
using System.Runtime.CompilerServices;

namespace NorvaTix.HaUDFPublisher
{
    /// <summary>
    /// Type of additional information to report
    /// </summary>
    public enum ReportContents
    { 
        Legend, WaterQuality
    }

    /// <summary>
    /// Kind of paper to print on
    /// </summary>
    public enum UDFPaperKind
    {
        /// <summary>
        /// Members take positional values from zero, so inserting or reordering names changes the
        /// number behind each existing name.
        /// </summary>
        A3, A4, A5, B4, B5, Custom, Executive, Legal, 
        Letter, Statement, Tabloid
    }

    /// <summary>
    /// Direction on the paper to print
    /// </summary>
    public enum UDFPaperOrientation
    {
        Portrait, Landscape
    }

    /// <summary>
    /// Template to use for generating the PDF file
    /// </summary>
    public enum UDFReportTemplate
    { 
        /// <summary>
        /// Default is zero, so an unset template value reads as Default; keep it first.
        /// </summary>
        Default, WithoutWQ, WithoutLegend, TwoPages
    }
}
