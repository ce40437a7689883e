using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Resolves the types of serialized objects, mapping legacy assembly and type names to current ones.
	/// </summary>
	internal sealed class DeserializationHack : SerializationBinder
	{
		private SerializationBinder customBinder = null;

		public DeserializationHack(SerializationBinder customBinder)
		{
			this.customBinder = customBinder;
		}

		public override Type BindToType(string assemblyName, string typeName)
		{
			// Allow application to override default resolution
			Type resolved = customBinder != null ? customBinder.BindToType(assemblyName, typeName) : null;
			if (resolved != null) return resolved;

			Assembly loaded = InternalUtils.GetLoadedAssembly(assemblyName);
			if (loaded != null)
			{
				Type invokedType = loaded.GetType(typeName, false);
				if (invokedType != null && !invokedType.IsSerializable)
					return typeof(object);
				else if (invokedType != null)
					return invokedType;
			}

			try
			{
				Assembly explicitAssembly = Assembly.Load(assemblyName);
				if (explicitAssembly != null)
				{
					Type invokedType = explicitAssembly.GetType(typeName, false);
					if (!invokedType.IsSerializable)
						return typeof(object);
					else
						return invokedType;
				}
			}
			catch (Exception)
			{
			}
			
			string assembly = assemblyName.Split(',')[0];
			if (assembly == "FlowChart.NET")
				assembly = "Obvebex.MindFusion.Diagramming";

			if (typeName == "Obvebex.MindFusion.Layout.FlowLayoutKeysEnum")
				typeName = "Obvebex.MindFusion.Layout.FlowLayoutTraits";
			if (typeName == "Obvebex.MindFusion.Layout.xc3cbb378030d9018")
				return typeof(Obvebex.MindFusion.Layout.Moved); // resolve anonymous type
			if (typeName == "Obvebex.MindFusion.Layout.x256aba222ee2ed57")
				return typeof(Obvebex.MindFusion.Layout.LinkedToOtherProcessGroup); // resolve anonymous type

			// resolve assembly by type only, requires name of Assembly=MindFusion.Diagramming
			// due to inconsistency between assembly and namespace names in the 2D and 3D dlls
			return InternalUtils.GetLoadedType(typeName, assembly);
		}
	}
}
