using System.ComponentModel;
using System.Reflection;

namespace Obvebex.MindFusion.Scripting
{
	/// <summary>
	/// Provides target type and property name information
	/// </summary>
	internal class MemberInfo
	{
		/// <summary>
		/// Either the instance that owns the property, or a parent MemberInfo when isMemberInfo is
		/// true.
		/// </summary>
		object target;
		/// <summary>
		/// PropertyInfo object
		/// </summary>
		PropertyInfo property;
		/// <summary>
		/// true if target points to another MemberInfo object
		/// </summary>
		bool isMemberInfo;
		string propertyName;
		EvaluationContext context;
		public MemberInfo(object target, string propertyName, EvaluationContext context)
		{
			// evaluation context (used for cultures)
			this.context = context;
			// target is the target object (instance of a class)
			this.target = target;
			// find the property in target object
			property = target.GetType().GetProperty(
				propertyName, 
				BindingFlags.Public | 
				BindingFlags.NonPublic | 
				BindingFlags.Instance | 
				BindingFlags.Static);
			// remember property name
			this.propertyName = propertyName;
		}
		public MemberInfo(MemberInfo info, string propertyName, EvaluationContext context)
		{
			// evaluation context (used for cultures)
			this.context = context;
			// target is the parent member info
			this.target = info;
			// remember property name
			this.propertyName = propertyName;
			// remember that target is member info
			this.isMemberInfo = true;
		}
		/// <summary>
		/// A null parent means this is the outermost member being read. The flag passed to
		/// EvaluateMember tells the context so.
		/// </summary>
		private object GetValue(MemberInfo parent)
		{
			// retrieve target
			object target = GetTarget();
			// if property object is set then use reflection to get the property value
			if (property != null) return property.GetValue(target, null);
			// otherwise use evaluation context to evaluate the property
			return context.EvaluateMember(target, propertyName, parent == null);
		}
		private object GetTarget()
		{
			object result = target;
			if (isMemberInfo)
			{
				// Each access re-evaluates the whole parent chain, so the current parent value is
				// always used.
				result = (target as MemberInfo).GetValue(this);
				if (property == null)
				{
					// Resolved from the first parent value seen and cached afterward. Later parent
					// values of another type still use this cached PropertyInfo.
					property = result.GetType().GetProperty(
						propertyName, 
						BindingFlags.Public | 
						BindingFlags.NonPublic | 
						BindingFlags.Instance | 
						BindingFlags.Static);
				}
			}
			return result;
		}
		public object Value
		{
			get { return GetValue(null); }
			set 
			{
				// retrieve target
				object target = GetTarget();
				// A member read only through the evaluation context has no property to write, so
				// the assignment fails as any other unassignable target does.
				if (property == null)
				{
					if (context.RaiseExceptions)
						throw new System.Exception("Unable to assign member or variable.");
					return;
				}
				// try to set the value using reflection
				try
				{
					// Direct assignment works when the value already fits the property type. A type
					// mismatch falls through to the conversion below.
					property.SetValue(target, value, null);
					return;
				}
				catch (System.ArgumentException) {}
				// we failed, use type converter
				TypeConverter tc = null;
				// get type converter for the property type
				tc = System.ComponentModel.TypeDescriptor.GetConverter(property.PropertyType);
				// check if value is not null and if converter can convert value type to target property type
				if (tc != null && value != null)
				{
					// If the converter cannot take the value's type, or the value is null, the
					// setter returns without assigning and without error.
					if (tc.CanConvertFrom(value.GetType())) 
						property.SetValue(target, tc.ConvertFrom(value), null);
				}
			}
		}
	}
}
