/*
 * Declares an empty public class in the Reports namespace, with no members or state.
 */
namespace NorvaTix.HaUDFPublisher.Reports;

public class CHaReportFactory
{
}
