/*
 * Reads binary records for the class id given at construction into the diagram: 17 loads diagram
 * properties, 18 sets the tooltip, 41 consumes a counted list of references, others read nothing.
 */
using System.IO;

namespace Obvebex.MindFusion.Diagramming
{
	class ObsoleteObjectLoader : IPersists
	{
		public ObsoleteObjectLoader(Diagram diagram, int classId)
		{
			this.classId = classId;
			this.diagram = diagram;
		}

		#region IPersists Members

		public int GetClassId()
		{
			return classId;
		}

		public void SaveTo(BinaryWriter writer, PersistContext ctx)
		{
		}

		public void LoadFrom(BinaryReader reader, PersistContext ctx)
		{
			switch (classId)
			{
				case 17:
					diagram.LoadProperties(reader, ctx);
					break;
				case 18:
					diagram.ToolTip = reader.ReadString();
					break;
				case 41:
					int count = reader.ReadInt32();
					for (int i = 0; i < count; i++)
						ctx.LoadReference(this);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// References requested for id 41 arrive here and are dropped.
		/// </summary>
		public void SetReference(int refId, object obj, PersistContext ctx)
		{
		}

		#endregion

		int classId;
		Diagram diagram;
	}
}
