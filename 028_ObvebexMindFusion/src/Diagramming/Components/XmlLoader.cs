using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Drawing;
using Obvebex.MindFusion.Drawing;

namespace Obvebex.MindFusion.Diagramming.Components
{
	/// <summary>
	/// Serializes or deserializes components to or from XML.
	/// </summary>
	public sealed class XmlLoader
	{
		#region Public Methods

		/// <summary>
		/// Loads a component from an XML string.
		/// </summary>
		/// <param name="xml">The XML string.</param>
		/// <returns>The loaded component.</returns>
		public static ComponentBase Load(string xml)
		{
			return Load(xml, null);
		}

		/// <summary>
		/// Loads a component from an XML string with the specified target.
		/// </summary>
		/// <param name="xml">The XML string.</param>
		/// <param name="target">The target object that will receive callbacks for event handlers.</param>
		/// <returns>The loaded component.</returns>
        public static ComponentBase Load(string xml, object target)
		{
			return Load(xml, target, null);
		}

		/// <summary>
		/// Loads a component from an XML string with the specified target and type resolver.
		/// </summary>
		/// <param name="xml">The XML string.</param>
		/// <param name="target">The target object that will receive callbacks for event handlers.</param>
		/// <param name="typeResolver">
		/// Indicates a resolver which knows how to map from strings to objects types.
		/// This parameter is necessary to provide support for references to assemblies (e.g. custom shapes).
		/// </param>
		/// <returns>The loaded component.</returns>
		public static ComponentBase Load(string xml, object target, ITypeResolver typeResolver)
		{
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(xml);
            return Load(document, target, typeResolver);
		}

		/// <summary>
		/// Loads a component from a stream with XML data.
		/// </summary>
		/// <param name="xmlStream">The stream containing the XML data.</param>
		/// <returns>The loaded component.</returns>
		public static ComponentBase Load(Stream xmlStream)
		{
			return Load(xmlStream, null);
		}

		/// <summary>
		/// Loads a component from a stream with XML data and with the specified target.
		/// </summary>
		/// <param name="xmlStream">The stream containing the XML data.</param>
		/// <param name="target">The target object that will receive callbacks for event handlers.</param>
		/// <returns>The loaded component.</returns>
        public static ComponentBase Load(Stream xmlStream, object target)
		{
            return Load(xmlStream, target, null);
		}

		/// <summary>
		/// Loads a component from a stream with XML data and with the specified target and type resolver.
		/// </summary>
		/// <param name="xmlStream">The stream containing the XML data.</param>
		/// <param name="target">The target object that will receive callbacks for event handlers.</param>
		/// <param name="typeResolver">
		/// Indicates a resolver which knows how to map from strings to objects types.
		/// This parameter is necessary to provide support for references to assemblies (e.g. custom shapes).
		/// </param>
		/// <returns>The loaded component.</returns>
		public static ComponentBase Load(Stream xmlStream, object target, ITypeResolver typeResolver)
		{
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(xmlStream);
            return Load(document, target, typeResolver);
		}

		ComponentBase LoadComponent(XmlNode node)
		{
			ComponentBase component = ComponentFromName(node.Name);
			if (component == null)
				throw new Obvebex.MindFusion.Diagramming.Components.XmlLoaderException(string.Format("The specified name was not recognized as a component: {0}.", node.Name));

			LoadProperties(component, node);
			LoadChildren(component, node);

			return component;
		}

		/// <summary>
		/// Loads an XML document and the specified target.
		/// </summary>
		/// <param name="document">The XML document.</param>
		/// <returns>The loaded component.</returns>
		public static ComponentBase Load(XmlDocument document)
		{
            return Load(document, null);
		}

		/// <summary>
		/// Loads an XML document and the specified target.
		/// </summary>
		/// <param name="document">The XML document.</param>
		/// <param name="target">The target object that will receive callbacks for event handlers.</param>
		/// <returns>The loaded component.</returns>
        public static ComponentBase Load(XmlDocument document, object target)
		{
            return Load(document, target, null);
		}
        
		/// <summary>
		/// Loads an XML document and the specified target.
		/// </summary>
		/// <param name="document">The XML document.</param>
		/// <param name="target">The target object that will receive callbacks for event handlers.</param>
		/// <param name="typeResolver">
		/// Indicates a resolver which knows how to map from strings to objects types.
		/// This parameter is necessary to provide support for references to assemblies (e.g. custom shapes).
		/// </param>
		/// <returns>The loaded component.</returns>
		public static ComponentBase Load(XmlDocument document, object target, ITypeResolver typeResolver)
		{
            XmlNode rootNode = null;

            foreach (XmlNode child in document.ChildNodes)
            {			
				if (child is XmlComment)
					continue;
				
				if (child is XmlCDataSection)
					continue;

				if (child is XmlDeclaration)
					continue;
					
				rootNode = child;
				break;
			}

			XmlLoader loader = new XmlLoader(target, typeResolver);
			return loader.LoadComponent(rootNode);
		}
        #endregion

		#region Private Methods

        private XmlLoader(object target, ITypeResolver typeResolver)
        {
            this.target = target;
            this.typeResolver = typeResolver;
        }

		bool IsExpression(string value)
		{
			value = value.Trim();
			return value.StartsWith("{") && value.EndsWith("}");
		}

		object EvaluateExpression(string value)
		{
			if (target == null)
				throw new Obvebex.MindFusion.Diagramming.Components.XmlLoaderException(
					string.Format("Cannot evaluate expression {0} because target is not specified.", value));

			string name = value.Trim();
			name = name.Substring(1, name.Length - 2);
			name = name.Trim();
			PropertyInfo property = target.GetType().GetProperty(name);
			if (property == null)
				throw new Obvebex.MindFusion.Diagramming.Components.XmlLoaderException(
					string.Format("Failed to resolve property {0} in expression {1}. The property was not found on type {2}.", name, value, target.GetType()));

			return property.GetValue(target, null);
		}

		object ObjectFromTypeAndValue(Type type, string value)
		{
			if (IsExpression(value))
				return EvaluateExpression(value);

			try
			{
				object result = null;
				if (TryChangeType(value, type, CultureInfo.InvariantCulture, out result))
					return result;
			}
			catch
			{
			}

			if (type == typeof(Obvebex.MindFusion.Drawing.Pen) || type == typeof(Obvebex.MindFusion.Drawing.Brush))
			{
				ColorConverter converter = new ColorConverter();

				if (converter.CanConvertFrom(value.GetType()))
				{
					try
					{
						Color color = (Color)converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
						if (type == typeof(Obvebex.MindFusion.Drawing.Pen))
							return new Obvebex.MindFusion.Drawing.Pen(color, 0);

						if (type == typeof(Obvebex.MindFusion.Drawing.Brush))
							return new Obvebex.MindFusion.Drawing.SolidBrush(color);
					}
					catch
					{
					}
				}
			}

			if (type == typeof(Obvebex.MindFusion.Diagramming.Components.ComponentBase))
			{
				TextComponent text = new TextComponent();
				text.Text = value;
				return text;
			}

			TypeConverter converter2 = TypeDescriptor.GetConverter(type);

			if (converter2 != null)
			{
				if (converter2.CanConvertFrom(value.GetType()))
					return converter2.ConvertFrom(null, CultureInfo.InvariantCulture, value);
			}

			if (type.IsEnum)
			{
				try
				{
					return Enum.Parse(type, value, true);
				}
				catch
				{
				}
			}

			try
			{
				return Activator.CreateInstance(type, new object[] { value });
			}
			catch
			{
				throw new XmlLoaderException(string.Format("Unable to convert {0} to {1}.", value, type));
			}
		}


        static Type[] ConvertTypes =
        {
            null, // Empty
            typeof(object), // Object
            typeof(DBNull), // DBNull
            typeof(bool), // Boolean
            typeof(char), // Char
            typeof(sbyte), // SByte
            typeof(byte), // Byte
            typeof(short), // Int16
            typeof(ushort), // UInt16
            typeof(int), // Int32
            typeof(uint), // UInt32
            typeof(long), // Int64
            typeof(ulong), // UInt64
            typeof(float), // Single
            typeof(double), // Double
            typeof(decimal), // Decimal
            typeof(DateTime), // DateTime
            typeof(object),
            typeof(string), // String
        };

        private static bool TryChangeType(object value, Type conversionType, IFormatProvider provider, out object result)
        {
            if (conversionType == null)
            {
                result = null;
                return false;
            }

            if (value == null)
            {
                if (conversionType.IsValueType)
                {
                    // Returns error for non nullable types
                    result = null;
                    return false;
                }
                else
                {
                    // Returns null for nullable types
                    result = null;
                    return true;
                }
            }

            IConvertible convertible = value as IConvertible;
            if (convertible == null)
            {
                if (value.GetType() != conversionType)
                {
                    result = null;
                    return false;
                }
                else
                {
                    // Returns value because converstion is not needed
                    result = value;
                    return true;
                }
            }

            if (conversionType == ConvertTypes[(int)TypeCode.Boolean])
            {
                result = convertible.ToBoolean(provider);
                return true;
            }
            
            if (conversionType == ConvertTypes[(int)TypeCode.Char])
            {
                result = convertible.ToChar(provider);
                return true;
            }

            if (conversionType == ConvertTypes[(int)TypeCode.SByte])
            {
                result = convertible.ToSByte(provider);
                return true;
            }

            if (conversionType == ConvertTypes[(int)TypeCode.Byte])
            {
                result = convertible.ToByte(provider);
                return true;
            }

            if (conversionType == ConvertTypes[(int)TypeCode.Int16])
            {
                result = convertible.ToInt16(provider);
                return true;
            }

            if (conversionType == ConvertTypes[(int)TypeCode.UInt16])
            {
                result = convertible.ToUInt16(provider);
                return true;
            }

            if (conversionType == ConvertTypes[(int)TypeCode.Int32])
            {
                result = convertible.ToInt32(provider);
                return true;
            }

            if (conversionType == ConvertTypes[(int)TypeCode.UInt32])
            {
                result = convertible.ToUInt32(provider);
                return true;
            }

            if (conversionType == ConvertTypes[(int)TypeCode.Int64])
            {
                result = convertible.ToInt64(provider);
                return true;
            }

            if (conversionType == ConvertTypes[(int)TypeCode.UInt64])
            {
                result = convertible.ToUInt64(provider);
                return true;
            }

            if (conversionType == ConvertTypes[(int)TypeCode.Single])
            {
                result = convertible.ToSingle(provider);
                return true;
            }

            if (conversionType == ConvertTypes[(int)TypeCode.Double])
            {
                result = convertible.ToDouble(provider);
                return true;
            }

            if (conversionType == ConvertTypes[(int)TypeCode.Decimal])
            {
                result = convertible.ToDecimal(provider);
                return true;
            }

            if (conversionType == ConvertTypes[(int)TypeCode.DateTime])
            {
                result = convertible.ToDateTime(provider);
                return true;
            }

            if (conversionType == ConvertTypes[(int)TypeCode.String])
            {
                result = convertible.ToString(provider);
                return true;
            }

            if (conversionType == ConvertTypes[(int)TypeCode.Object])
            {
                result = value;
                return true;
            }

            result = null;
            return false;
        }

		ComponentBase ComponentFromName(string name)
		{
			return ObjectFromName(name) as ComponentBase;
		}

		void LoadProperties(object obj, XmlNode node)
		{
			Type objType = obj.GetType();
			foreach (XmlAttribute attr in node.Attributes)
			{
				string value = attr.Value;
				PropertyInfo targetProperty = objType.GetProperty(attr.Name);
				if (targetProperty == null)
				{
					EventInfo eventInfo = objType.GetEvent(attr.Name);
					if (eventInfo == null)
						throw new Obvebex.MindFusion.Diagramming.Components.XmlLoaderException(
							string.Format("The member {0} was not found on object of type {1}.", attr.Name, objType));
					
					if (target == null)
						throw new Obvebex.MindFusion.Diagramming.Components.XmlLoaderException(
							string.Format("The source code declares event handling but no event handler target is specified."));

					Type eventHanlderType = eventInfo.EventHandlerType;
					MethodInfo method = eventHanlderType.GetMethod("Invoke");
					if (method == null)
						throw new Obvebex.MindFusion.Diagramming.Components.XmlLoaderException(
							string.Format("Unable to obain information for event {0}.", attr.Name));

					List<Type> parameterTypes = new List<Type>();
					ParameterInfo[] parameters = method.GetParameters();
					for (int i = 0; i < parameters.Length; i++)
						parameterTypes.Add(parameters[i].ParameterType);

					MethodInfo handlerMethod = target.GetType().GetMethod(attr.Value,
						BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, parameterTypes.ToArray(), null);
					if (handlerMethod == null)
					{						
						throw new Obvebex.MindFusion.Diagramming.Components.XmlLoaderException(
							string.Format("The event handler {0} was not found on type {1}.", attr.Value, target.GetType()));
					}
					
					Type eventHandlerType = eventInfo.EventHandlerType;
					Delegate d = Delegate.CreateDelegate(eventHandlerType, target, handlerMethod);
					eventInfo.AddEventHandler(obj, d);
				}

				else	
					AssignPropertyFromString(obj, targetProperty, value);

			}
		}

        private void AssignPropertyFromString(object obj, PropertyInfo targetProperty, string value)
		{
			object pvalue = ObjectFromTypeAndValue(targetProperty.PropertyType, value);
			targetProperty.SetValue(obj, pvalue, null);
		}

		object LoadObject(object parent, XmlNode node)
		{
			if (node is XmlComment)
				return null;

			if (node.ChildNodes.Count == 1 && PropertyFromName(node.Name) == null)
			{
				if (node.ChildNodes[0] is XmlText)
					return ObjectFromNameAndValue(node.Name, node.ChildNodes[0].Value);
			}
			
			PropertyInfo propertyInfo = PropertyFromName(node.Name);
			if (propertyInfo == null)
			{
				object child = ObjectFromName(node.Name);
				if (child == null)
					throw new Obvebex.MindFusion.Diagramming.Components.XmlLoaderException(
						string.Format("The specified name was not recognized as an object or a property: {0}.", node.Name));

				LoadProperties(child, node);
				LoadChildren(child, node);
				return child;
			}
			else
			{
				LoadChildren(parent, propertyInfo, node);
				return null;
			}
		}

		void LoadChildren(object obj, XmlNode node)
		{
			foreach (XmlNode child in node.ChildNodes)
			{
				object childObject = LoadObject(obj, child);

				if (childObject == null)
					continue;

				IAddChild addChild = obj as IAddChild;

				if (addChild != null)
					addChild.AddChild(childObject);

				else
				{
					IList list = obj as IList;
					if (list != null)
						list.Add(childObject);
				}
			}
		}

		void LoadChildren(object parent, PropertyInfo propertyInfo, XmlNode node)
		{
			if (node.ChildNodes.Count == 0)
				return;

			object currentValue = null;

			foreach (object child in node.ChildNodes)
			{
				XmlText textChild = child as XmlText;
				if (textChild != null)
				{
					if (node.ChildNodes.Count > 1)
						throw new Obvebex.MindFusion.Diagramming.Components.XmlLoaderException("Mixed content is not supported.");
					AssignPropertyFromString(parent, propertyInfo, textChild.Value);
					break;
				}

				XmlNode xmlchild = child as XmlNode;

				object childObject = LoadObject(parent, xmlchild);
				if (childObject == null)
					throw new Obvebex.MindFusion.Diagramming.Components.XmlLoaderException(string.Format("The object of the specified type could not be created: {0}.", xmlchild.Name));

				if (propertyInfo.PropertyType.IsAssignableFrom(childObject.GetType()))
				{
					if (!propertyInfo.CanWrite)
						throw new Obvebex.MindFusion.Diagramming.Components.XmlLoaderException(string.Format("The property {0} cannot be written to.", propertyInfo.Name));
					if (node.ChildNodes.Count > 1)
						throw new Obvebex.MindFusion.Diagramming.Components.XmlLoaderException(string.Format("The property {0} has more than one value defined.", propertyInfo.Name));
					propertyInfo.SetValue(parent, childObject, null);
				}
				else
				{
					if (currentValue == null)
						currentValue = propertyInfo.GetValue(parent, null);
					if (currentValue == null)
					{
						currentValue = Activator.CreateInstance(propertyInfo.PropertyType);
						if (currentValue == null)
							throw new Obvebex.MindFusion.Diagramming.Components.XmlLoaderException(string.Format("Failed to get the value of property {0} and unable to create new value.", propertyInfo.Name));
						propertyInfo.SetValue(parent, currentValue, null);
					}
					IAddChild i = currentValue as IAddChild;
					if (i != null)
					{
						i.AddChild(childObject);
					}
					else
					{
						IList list = currentValue as IList;
						if (list != null)
						{
							list.Add(childObject);
						}
						else
							throw new Obvebex.MindFusion.Diagramming.Components.XmlLoaderException(string.Format("Failed to add child {0} to object {1}.", childObject, parent));
					}
				}
			}
		}

		PropertyInfo PropertyFromName(string name)
		{
			string[] parts = name.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

			if (parts.Length != 2)
				return null;

			Type type = TypeFromName(parts[0]);
			if (type == null)
				throw new Obvebex.MindFusion.Diagramming.Components.XmlLoaderException(string.Format("The specified name was not recognized as a component: {0}.", name));

			return type.GetProperty(parts[1]);
		}
      
		Type TypeFromName(string name)
		{
			switch(name)
			{
				case "Border":
				case "BorderComponent":
					return typeof(BorderComponent);
				case "Text":
				case "TextComponent":
					return typeof(TextComponent);
				case "Button":
				case "ButtonComponent":
					return typeof(ButtonComponent);
				case "CheckBox":
				case "CheckBoxComponent":
					return typeof(CheckBoxComponent);
				case "SimplePanel":
					return typeof(SimplePanel);
				case "StackPanel":
					return typeof(StackPanel);
				case "GridPanel":
					return typeof(GridPanel);
				case "Image":
				case "ImageComponent":
					return typeof(ImageComponent);
				case "Shape":
				case "ShapeComponent":
					return typeof(ShapeComponent);
				case "Edit":
				case "EditComponent":
					return typeof(EditComponent);
				case "GridRow":
					return typeof(GridRow);
				case "GridColumn":
					return typeof(GridColumn);
				case "Slider":
				case "SliderComponent":
					return typeof(SliderComponent);
				case "Spinner":
				case "SpinnerComponent":
					return typeof(SpinnerComponent);
				case "NumericEdit":
				case "NumericEditComponent":
					return typeof(NumericEditComponent);

				default:
					if (typeResolver != null)
					{
						Type type = typeResolver.ResolveType(name);
						if (type != null)
							return type;
					}
                    return TypeLoader.Load(name);
			}
		}

		object ObjectFromName(string name)
		{ 
			Type type = TypeFromName(name);
			if (type == null)
				return null;

			return Activator.CreateInstance(type);
		}

		object ObjectFromNameAndValue(string name, string value)
		{
			if (string.IsNullOrEmpty(value))
				return ObjectFromName(name);

			Type type = TypeFromName(name);
			if (type == null)
				return null;

			return ObjectFromTypeAndValue(type, value);
		}
		#endregion
		
        private object target;
        private ITypeResolver typeResolver;
	}
    
	/// <summary>
	/// The exception class that is thrown by the XmlLoader class in response to run-time errors.
	/// </summary>
	public class XmlLoaderException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the XmlLoaderException class.
		/// </summary>
		public XmlLoaderException()
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the XmlLoaderException class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the cause of the exception.</param>
		public XmlLoaderException(string message)
			: base(message)
		{
		}
	}
}
