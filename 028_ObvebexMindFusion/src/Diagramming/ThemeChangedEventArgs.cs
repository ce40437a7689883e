/*
 * Describes one theme change in one of two forms: a style registered, replaced or removed for a
 * type, where either style may be null; or a property edit inside a style, where OldStyle and
 * NewStyle are the same style and Property, OldValue and NewValue describe the edit.
 */
using System;

namespace Obvebex.MindFusion.Diagramming
{
	internal class ThemeChangedEventArgs : EventArgs
	{
		private Type type;
		private Style oldStyle;
		private Style newStyle;
		private object property;
		private object oldValue;
		private object newValue;

		public ThemeChangedEventArgs(Type type, Style oldStyle, Style newStyle)
		{
			this.type = type;
			this.oldStyle = oldStyle;
			this.newStyle = newStyle;
		}

		public ThemeChangedEventArgs(Type type, Style style, object property, object oldValue, object newValue)
		{
			this.type = type;
			this.oldStyle = style;
			this.newStyle = style;
			this.property = property;
			this.oldValue = oldValue;
			this.newValue = newValue;
		}

		public Type Type
		{
			get { return type; }
		}

		public Style OldStyle
		{
			get { return oldStyle; }
		}

		public Style NewStyle
		{
			get { return newStyle; }
		}

		public object Property
		{
			get { return property; }
		}

		public object OldValue
		{
			get { return oldValue; }
		}

		public object NewValue
		{
			get { return newValue; }
		}
    }
}
