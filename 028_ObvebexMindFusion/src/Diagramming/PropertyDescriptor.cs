/*
 * Holds one named style property with a fallback default value, and reports every change through a
 * callback. A private sentinel keeps "never set" apart from an explicit null. Collection values
 * are watched, so changes inside them, or to their items, also raise the callback.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Obvebex.MindFusion.Diagramming{
	internal class PropertyDescriptor : IProperty {
		/// <summary>
		/// Sentinel stored in value while the property is unset; null cannot serve here because
		/// null is a legal explicit value that makes HasValue true.
		/// </summary>
		private static readonly object UnsetValue = new object();

		private string name;
		private object value;
		private StylePropertyChangedCallback changedCallback;
		private object defaultValue;

		public PropertyDescriptor(string name, StylePropertyChangedCallback changedCallback, object defaultValue) {
			this.name = name;
			value = UnsetValue;
			this.changedCallback = changedCallback;
			this.defaultValue = defaultValue;
		}

		public string Name {
			get { return name; }
		}

		bool IProperty.HasValue {
			get { return value != UnsetValue; }
		}

		public object Value {
			get {
				if (value == UnsetValue)
					return defaultValue;

				return value;
			}
			set {
				// Compares the raw field, not the effective value. So setting 5 while unset with
				// default 5 still stores 5 and fires the callback with old 5 and new 5.
				if (object.Equals(this.value, value))
					return;

				var oldValue = Value;

				// Detaches from the old collection before the field changes and attaches to the
				// new one afterwards, so only the current value's changes are reported.
				var oldInpc = oldValue as INotifyCollectionChanged;
				if (oldInpc != null)
					oldInpc.CollectionChanged -= OnCollectionChanged;

				this.value = value;

				var newInpc = value as INotifyCollectionChanged;
				if (newInpc != null)
					newInpc.CollectionChanged += OnCollectionChanged;

				if (changedCallback != null)
					changedCallback(this, new StylePropertyChangedInfo(this, oldValue, value));
			}
		}

		public override string ToString() {
			return name;
		}

		object IProperty.GetValue() {
			return Value;
		}

		void IProperty.SetValue(object value) {
			Value = value;
		}

		void IProperty.Unset() {
			// Fires the callback even if the property was already unset; the new value reported is
			// the default.
			var oldValue = Value;
			this.value = UnsetValue;

			if (changedCallback != null)
				changedCallback(this, new StylePropertyChangedInfo(this, oldValue, Value));
		}

		void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			if (changedCallback != null) {
				var value = Value;
				// The value reference itself did not change, so old and new are the same object;
				// the callback only signals that its contents changed.
				changedCallback(this, new StylePropertyChangedInfo(this, value, value));
			}

			if (e.OldItems != null) {
				foreach (var item in e.OldItems) {
					var inpc = item as INotifyPropertyChanged;
					if (inpc != null)
						inpc.PropertyChanged -= OnCollectionItemChanged;
				}
			}

			// Items added from now on are hooked, so edits to an item also raise the callback;
			// items already in the collection when it was assigned are not hooked here.
			if (e.NewItems != null) {
				foreach (var item in e.NewItems) {
					var inpc = item as INotifyPropertyChanged;
					if (inpc != null)
						inpc.PropertyChanged += OnCollectionItemChanged;
				}
			}
		}

		void OnCollectionItemChanged(object sender, PropertyChangedEventArgs e) {
			if (changedCallback != null) {
				var value = Value;
				changedCallback(this, new StylePropertyChangedInfo(this, value, value));
			}
		}
	}
}
