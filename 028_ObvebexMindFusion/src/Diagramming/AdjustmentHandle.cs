using System;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	///  Exposes interface for an Adjustment Handle. 
	///</summary>
    /// <remarks>
    /// Adjustment Handles are on-screen markers that are used to change the shape of diagram objects 
    /// during run-time. They are a standard part of the diagram user interface.
    /// </remarks>
	/// <include file="help\Output\doc.xml" path="doc/members/member[@name='T:AdjustmentHandle']/*" />
    /// <exclude/>
	public class AdjustmentHandle
	{
		#region Navigation	
	
		/// <summary>
		/// A lone handle is its own neighbour; subclasses that form a cycle override this.
		/// </summary>
		internal virtual AdjustmentHandle Next()
		{
			return this;
		}

		internal virtual AdjustmentHandle Previous()
		{
			return this;
		}

		#endregion

		#region Properties

		internal virtual bool IsRotationHandle()
		{
			return false;
		}

		internal virtual bool IsResizeHandle()
		{
			return false;
		}

		/// <include file="help\Output\doc.xml" path="doc/members/member[@name='M:IsMoveHandle']/*" />
		public virtual bool IsMoveHandle()
		{
			return false;
		}

		/// <summary>
		/// -1 marks a handle with no index.
		/// </summary>
		internal virtual int Index ()
		{
			return -1;
		} 


		internal virtual AdjustmentHandles ToAdjustmentHandles()
		{
			return AdjustmentHandles.None;
		}

		#endregion

	}
}
