/*
 * Three access levels, Public, Private and Internal, valued 0 to 2.
 */
namespace Obvebex.MindFusion
{
	internal enum AccessType
	{
		Public,
		Private,
		Internal
	}
}
