using System;
using System.IO;
using System.Drawing;

using Obvebex.MindFusion.Vsx;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Describes Visio content of a VisioNode.
	/// VisioContent serves as a mediator between node and stencil.
	/// </summary>
	/// <remarks>
	/// VisioNode copies the content given to it when it is set.
	/// Consequently you can have several nodes, all sharing their content.
	/// </remarks>
	public class VisioContent
	{
		/// <summary>
		/// Private, so instances come only from the Create overloads or from Clone.
		/// </summary>
		private VisioContent(VisioStencil stencil, Master<Color, Image> master)
		{
			// asserts don't work due to CLSCompliant
			if (stencil == null) throw new ArgumentNullException("stencil");
			// Without these checks a null would fail later, far from the caller.
			if (master == null) throw new ArgumentNullException("master");

			Stencil = stencil;

			// Clone the master because instancing would modify the
			// master which also belongs to the stencil.
			Master = master.Clone();
		}

		internal VisioContent Clone()
		{
			// Takes a fresh clone of the named master from the stencil, then copies over this
			// content's local state so per-node changes carry across.
			VisioContent result = Create(Stencil, Master.UniversalName);
			using (MemoryStream ms = new MemoryStream())
			{
				BinaryWriter writer = new BinaryWriter(ms);
				Master.SaveLocalState(writer);
				ms.Flush();
				// Rewinds so the reader starts at the first byte just written.
				ms.Seek(0, SeekOrigin.Begin);

				BinaryReader reader = new BinaryReader(ms);
				result.Master.LoadLocalState(reader);
			}
			return result;
		}

		/// <summary>
		/// Returns the master's local state as a byte array; RestoreProperties feeds it back
		/// through LoadLocalState.
		/// </summary>
		internal byte[] SaveLocalState()
		{
			using (MemoryStream ms = new MemoryStream())
			{
				BinaryWriter writer = new BinaryWriter(ms);
				Master.SaveLocalState(writer);

				ms.Flush();
				ms.Seek(0, SeekOrigin.Begin);

				byte[] result = new byte[ms.Length];
				// The stream was rewound, so this reads the whole buffer written by
				// SaveLocalState.
				ms.Read(result, 0, result.Length);
				return result;
			}
		}

		internal void LoadLocalState(byte[] state)
		{
			using (MemoryStream ms = new MemoryStream(state))
			{
				BinaryReader reader = new BinaryReader(ms);
				Master.LoadLocalState(reader);
			}
		}

		/// <summary>
		/// Creates new visio content for a given stencil and master id.
		/// </summary>
		/// <param name="stencil">Visio stencil.</param>
		/// <param name="masterId">1-based master id.</param>
		/// <returns>VisioContent object with master id copied from the stencil.</returns>
		/// <remarks>
		/// Built-in Visio stencils, included with the design time package use e.g.
		/// string ids, so stencil authors have to provide mapping from ids to collection positions.
		/// If this is much of an issue, please let us know to include such information inside the stencil.
		/// </remarks>
		/// <exception cref="ArgumentNullException">If <B>stencil</B> is null.</exception>
		public static VisioContent Create(VisioStencil stencil, int masterId)
		{
			// Indexes the stencil's Masters list directly, so an out-of-range id throws from that
			// list.
			return new VisioContent(stencil, stencil.Masters[masterId]);
		}

		/// <summary>
		/// Creates new visio content for a given stencil and master name.
		/// </summary>
		/// <param name="stencil">Visio stencil.</param>
		/// <param name="masterName">Master name.</param>
		/// <returns>VisioContent object with master copied from the stencil.</returns>
		/// <exception cref="ArgumentNullException">If <B>stencil</B> is null.</exception>
		public static VisioContent Create(VisioStencil stencil, string masterName)
		{
			// A name missing from MastersByName throws from that dictionary.
			return new VisioContent(stencil, stencil.MastersByName[masterName]);
		}

		/// <summary>
		/// Gets the Master object that VisioContent uses as content.
		/// </summary>
		[CLSCompliant( false )]
		public Master<Color, Image> Master { get; private set; }

		/// <summary>
		/// Kept so Clone can look the master up again in the same stencil.
		/// </summary>
		internal VisioStencil Stencil { get; private set; }
	}
}
