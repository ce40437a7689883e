/*
 * Immutable record of one property change, holding the property and its values before and after.
 * The callback can send equal old and new values when only a collection's contents changed.
 */
namespace Obvebex.MindFusion.Diagramming {
	internal class StylePropertyChangedInfo {
		private IProperty property;
		private object oldValue;
		private object newValue;

		public StylePropertyChangedInfo(IProperty property, object oldValue, object newValue) {
			this.property = property;
			this.oldValue = oldValue;
			this.newValue = newValue;
		}

		public IProperty Property {
			get { return property; }
		}

		public object OldValue {
			get { return oldValue; }
		}

		public object NewValue {
			get { return newValue; }
		}
	}
}
