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
					return Admit(invokedType);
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
						return Admit(invokedType);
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
			return Admit(InternalUtils.GetLoadedType(typeName, assembly));
		}

		// A file may carry only primitive values, strings, enums and this library's own types;
		// any other type is refused unless the application's binder resolves it.
		private static Type Admit(Type type)
		{
			if (type == null || !(type.IsPrimitive || type.IsEnum || type == typeof(string) ||
				type == typeof(decimal) || type.Assembly == typeof(DeserializationHack).Assembly))
				throw new SerializationException("The file holds a value of a type that is not allowed.");
			return type;
		}
	}
}
