/*
 * Error message texts for queries. Every entry except emptyQuery ends in a colon and space, so
 * detail text can follow it.
 */
namespace Obvebex.MindFusion.Diagramming
{
	internal static class GQueryMessages
	{
		public const string wrongSequence = "Wrong sequence: ";
		public const string incorrectQuery = "Incorrect query syntax: ";
		public const string emptyQuery = "No query to be executed.";
		public const string problemPos = "problem at position: ";
		public const string predicateError = "Error in the following part of the query: ";
	}
}
