using System;
using System.Collections;
using System.Collections.Generic;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// PropertyBag is used internally by the Style.
	/// <seealso cref="Style"/>
	/// </summary>
	internal class PropertyBag
	{
		/// <summary>
		/// Keyed by property name, so a name can be registered only once per bag and every
		/// name-based lookup resolves to that single entry.
		/// </summary>
		private Dictionary<string, IProperty> properties;

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyBag"/> class.
		/// </summary>
		public PropertyBag()
        {
			this.properties = new Dictionary<string, IProperty>( );
        }

		/// <overloads>
		/// <summary>
		/// Registers a property.
		/// </summary>
		/// </overloads>
		/// <summary>
		/// Registers a property.
		/// </summary>
		/// <param name="name">The name of the property.</param>
		/// <returns>An instance of <see cref="IProperty"/> that represents the registered property.</returns>
		public IProperty RegisterProperty( string name )
        {
			return RegisterProperty( name, null, null );
        }

		/// <summary>
		/// Registers a property.
		/// </summary>
		/// <param name="name">The name of the property.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <returns>An instance of <see cref="IProperty"/> that represents the registered property.</returns>
		public IProperty RegisterProperty( string name, object defaultValue )
        {
			return RegisterProperty( name, defaultValue, null );
        }

		/// <summary>
		/// Registers a property.
		/// </summary>
		/// <param name="name">The name of the property.</param>
		/// <param name="changedCallback">The callback method to invoke when the property value is changed.</param>
		/// <returns>An instance of <see cref="IProperty"/> that represents the registered property.</returns>
		public IProperty RegisterProperty( string name, StylePropertyChangedCallback changedCallback )
        {
			return RegisterProperty( name, null, changedCallback );
        }

		/// <summary>
		/// Registers a property.
		/// </summary>
		/// <param name="name">The name of the property.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <param name="changedCallback">The callback method to invoke when the property value is changed.</param>
		/// <returns>An instance of <see cref="IProperty"/> that represents the registered property.</returns>
		public IProperty RegisterProperty( string name, object defaultValue, StylePropertyChangedCallback changedCallback )
        {
			// A duplicate name throws instead of replacing the entry, so an IProperty already
			// handed out by an earlier registration keeps pointing at the live value.
			if( this.properties.ContainsKey( name ) )
				throw new InvalidOperationException( "Duplicate property name." );

			// The descriptor is both the stored entry and the returned handle, so the caller's
			// handle and the bag share one value.
			PropertyDescriptor descriptor = new PropertyDescriptor( name, changedCallback, defaultValue );

			this.properties.Add( name, descriptor );
			return descriptor;
        }

		/// <summary>
		/// Gets a registered property by name.
		/// </summary>
		/// <param name="name">The name of the property.</param>
		/// <returns>The registered property, or null if there is no property with this name.</returns>
		public IProperty GetProperty( string name )
        {
			IProperty property;
			// An unknown name yields null rather than throwing; the name-based GetValue and
			// IsPropertySet rely on this to report "no value" for unregistered names.
			if( !this.properties.TryGetValue( name, out property ) )
				return null;

			return property;
        }

		/// <summary>
		/// Gets the properties that were registered.
		/// </summary>
		/// <returns>An <see cref="IEnumerable&lt;IProperty&gt;"/> that represent registered properties.</returns>
		public IEnumerable<IProperty> GetProperties( )
        {
			// Returns the live dictionary view, so callers must not register properties while they
			// are enumerating it.
			return this.properties.Values;
        }

		/// <summary>
		/// Gets the value of a property.
		/// </summary>
		/// <param name="property">The property for which to get the value.</param>
		/// <returns>The value of the property.</returns>
		public object GetValue( IProperty property )
        {
			if( property == null )
				throw new ArgumentNullException( "property" );

			// Resolves by name, so a handle registered in a different bag still works here when a
			// property of the same name exists in this bag.
			return GetValue( property.Name );
        }

		/// <summary>
		/// Gets the value of a property.
		/// </summary>
		/// <param name="name">The name of the property for which to get the value.</param>
		/// <returns>The value of the property.</returns>
		public object GetValue( string name )
        {
			IProperty property = GetProperty( name );
			if( property == null )
				return null;

			// An IProperty that is not this bag's descriptor type reads as null, the same result
			// as an unregistered name.
			PropertyDescriptor descriptor = property as PropertyDescriptor;
			if( descriptor == null )
				return null;

			return descriptor.Value;
        }

		/// <summary>
		/// Sets the value of a property.
		/// </summary>
		/// <param name="property">The property for which to set the value.</param>
		/// <param name="value">The value to set.</param>
		public void SetValue( IProperty property, object value )
        {
			if( property == null )
				throw new ArgumentNullException( "property" );

			SetValue( property.Name, value );
        }

		/// <summary>
		/// Sets the value of a property.
		/// </summary>
		/// <param name="name">The name of the property for which to set the value.</param>
		/// <param name="value">The value to set.</param>
		public void SetValue( string name, object value )
        {
			IProperty property = GetProperty( name );
			// Reading an unknown name returns null, but writing one throws, so a misspelled name
			// fails loudly only on set.
			if( property == null )
				throw new InvalidOperationException( string.Format( "The property '{0}' is not registered.", name ) );

			PropertyDescriptor descriptor = property as PropertyDescriptor;
			if( descriptor == null )
				throw new InvalidOperationException( string.Format( "The property '{0}' is not registered.", name ) );

			// Assigning through the descriptor is where the change callback given at registration,
			// if any, gets its chance to run.
			descriptor.Value = value;
        }

		/// <summary>
		/// Unsets the value of a property.
		/// </summary>
		/// <param name="property">The property for which to unset the value.</param>
		public void UnsetValue( IProperty property )
        {
			if( property == null )
				throw new ArgumentNullException( "property" );

			UnsetValue( property.Name );
        }

		/// <summary>
		/// Unsets the value of a property.
		/// </summary>
		/// <param name="name">The name of the property for which to unset the value.</param>
		public void UnsetValue( string name )
        {
			IProperty property = GetProperty( name );
			if( property == null )
				throw new InvalidOperationException( string.Format( "The property '{0}' is not registered.", name ) );

			// Unset goes through IProperty rather than the descriptor cast that SetValue uses, so
			// any registered IProperty can be unset.
			property.Unset( );
        }

		/// <summary>
		/// Determines whether a property is set.
		/// </summary>
		/// <param name="property">The property for which to test.</param>
		/// <returns>true if the property is set to a value, false otherwise.</returns>
		public bool IsPropertySet( IProperty property )
        {
			if( property == null )
				throw new ArgumentNullException( "property" );

			return IsPropertySet( property.Name );
        }

		/// <summary>
		/// Determines whether a property is set.
		/// </summary>
		/// <param name="name">The name of the property for which to test.</param>
		/// <returns>true if the property is set to a value, false otherwise.</returns>
		public bool IsPropertySet( string name )
        {
			IProperty property = GetProperty( name );
			if( property == null )
				return false;

			// Unregistered names report false rather than throwing, so callers can probe names
			// freely.
			return property.HasValue;
        }
	}
}
