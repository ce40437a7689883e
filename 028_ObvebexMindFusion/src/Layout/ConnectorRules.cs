/*
 * Keeps connector direction rules in a rule table handed in by its owner. Each of the four
 * direction properties writes the assigned value under its OrderDirection key and writes a reverse
 * entry from each connector name to that direction. It also keeps one deduplicated list of every
 * name seen so far under the "Possible_ConnectorRules" key. The setters read that list back from
 * the table before adding to it, so setting the direction properties in any order adds to one
 * list. HorizontalBendOrientation reads and writes the same orientation key that NodeRules uses.
 */
using System;
using System.Collections;

namespace Obvebex.MindFusion.Layout
{
	public class ConnectorRules : LayoutRules
	{
		/// <summary>
		/// Working copy of the list of connector names assigned to any direction. Each direction
		/// setter replaces it with the list already stored in the table, if there is one, before
		/// adding to it and storing it again.
		/// </summary>
		private ArrayList _allConnectors;


		/// <summary>
		/// Keeps the caller's table reference instead of creating its own table.
		/// </summary>
		internal ConnectorRules(Hashtable layoutRules)
		{
			_layoutRules = layoutRules;
			_allConnectors = new ArrayList();
		}
		
		
		/// <summary>
		/// Shares its key with NodeRules.MainConnectorOrientation. The setter stores a
		/// SimpleOrientation, not a bool, so the getter maps LeftToRight back to false and
		/// returns true otherwise.
		/// </summary>
		public bool HorizontalBendOrientation
		{
			get
			{
				object obj;

				if (GetLayoutRule("MainConnectorOrientation", out obj))
				{
					if (obj is bool)
						return (bool)obj;
					else if (obj is SimpleOrientation)
						return (SimpleOrientation)obj != SimpleOrientation.LeftToRight;
					else 
						return true;
				}
				else 
					return true;
			}
			// Round trip: setting false stores LeftToRight, and the getter maps that back to
			// false. Setting true stores TopToBottom, which the getter maps to true.
			// NodeRules.MainConnectorOrientation reads these stored values directly.
			set
			{
				if(!value)
					AddLayoutRule("MainConnectorOrientation", SimpleOrientation.LeftToRight);
				else
					AddLayoutRule("MainConnectorOrientation", SimpleOrientation.TopToBottom);
			}
		}

		/// <summary>
		///	 It accepts an arraylist of string values and/or one string value
		/// </summary>
		public object DownOriented
		{
			// Returns the stored value unchanged when it is an ArrayList, string[] or string. Any
			// other type, or a missing entry, gives null.
			get
			{
				object obj;

				if (GetLayoutRule(OrderDirection.Downward, out obj))
				{
					if (obj is ArrayList)
						return (ArrayList)obj;
					else if (obj is string[])
						return (string[])obj;
					else if(obj is string)
						return (string)obj;  
					else 
						return null;
				}
				else 
					return null;
			}
			set
			{
				// The whole value is stored first, unchanged, under the direction key. The
				// branches below only add reverse entries and names, so a value of any other type,
				// including null, adds no names.
				AddLayoutRule(OrderDirection.Downward, value);

				//DIR RULES HELPER ARRAY
				if (value is string)
				{
					object obj;
					// The value stored under this key must be an ArrayList or the cast throws.
					// Reusing it keeps the names added by earlier calls to any of the four
					// setters.
					if (GetLayoutRule("Possible_ConnectorRules", out obj))
						_allConnectors = (ArrayList)obj;
					
					// The reverse entry is keyed by the connector name itself, so a name leads
					// back to its direction.
					AddLayoutRule(value, OrderDirection.Downward);

					// Contains keeps the list free of duplicates. After DownOriented = "a" and
					// then LeftOriented = new string[] { "a", "b" }, the list holds "a" and "b"
					// once each, while reverse entries for "a" have been written with both
					// directions, Leftward last.
					if (!_allConnectors.Contains(value))
						_allConnectors.Add(value);
				}
				else if (value is string[])
				{
					string[] values = (string[])value;

					object obj;
					if (GetLayoutRule("Possible_ConnectorRules", out obj))
						_allConnectors = (ArrayList)obj;

					for (int i = 0; i < values.Length; i++)
					{
						AddLayoutRule(values[i], OrderDirection.Downward);

						if (!_allConnectors.Contains(values[i]))
							_allConnectors.Add(values[i]);
					}		
				}
				else if (value is ArrayList)
				{
					ArrayList ls = (ArrayList)value;

					object obj;
					if (GetLayoutRule("Possible_ConnectorRules", out obj))
						_allConnectors = (ArrayList)obj;
			
					// Items are passed on as objects, so non-string items go into the reverse
					// entries and the name list as they are.
					for (int i = 0; i < ls.Count; i++)
					{
						AddLayoutRule(ls[i], OrderDirection.Downward);

						if (!_allConnectors.Contains(ls[i]))
							_allConnectors.Add(ls[i]);
					}
				}

				// Written back on every assignment, even when the value matched no branch.
				AddLayoutRule("Possible_ConnectorRules", _allConnectors);
			}
		}

		/// <summary>
		///	 It accepts an arraylist of string values and/or one string value
		/// </summary>
		public object LeftOriented
		{
			get
			{
				object obj;

				if (GetLayoutRule(OrderDirection.Leftward, out obj))
				{
					if (obj is ArrayList)
						return (ArrayList)obj;
					else if (obj is string[])
						return (string[])obj;
					else if(obj is string)
						return (string)obj;  
					else 
						return null;
				}
				else 
					return null;
			}
			set
			{
				// Same steps as DownOriented, with Leftward as both the key and the reverse-entry
				// value.
				AddLayoutRule(OrderDirection.Leftward, value);

				//DIR RULES HELPER ARRAY
				if (value is string)
				{
					object obj;
					if (GetLayoutRule("Possible_ConnectorRules", out obj))
						_allConnectors = (ArrayList)obj;
					
					AddLayoutRule(value, OrderDirection.Leftward);

					if (!_allConnectors.Contains(value))
						_allConnectors.Add(value);
				}
				else if (value is string[])
				{
					string[] values = (string[])value;

					object obj;
					if (GetLayoutRule("Possible_ConnectorRules", out obj))
						_allConnectors = (ArrayList)obj;

					for (int i = 0; i < values.Length; i++)
					{
						AddLayoutRule(values[i], OrderDirection.Leftward);

						if (!_allConnectors.Contains(values[i]))
							_allConnectors.Add(values[i]);
					}		
				}
				else if (value is ArrayList)
				{
					ArrayList ls = (ArrayList)value;

					object obj;
					if (GetLayoutRule("Possible_ConnectorRules", out obj))
						_allConnectors = (ArrayList)obj;
			
					for (int i = 0; i < ls.Count; i++)
					{
						AddLayoutRule(ls[i], OrderDirection.Leftward);

						if (!_allConnectors.Contains(ls[i]))
							_allConnectors.Add(ls[i]);
					}
				}

				AddLayoutRule("Possible_ConnectorRules", _allConnectors);
			}
		}

		/// <summary>
		///	 It accepts an arraylist of string values and/or one string value
		/// </summary>
		public object RightOriented
		{
			get
			{
				object obj;

				if (GetLayoutRule(OrderDirection.Rightward, out obj))
				{
					if (obj is ArrayList)
						return (ArrayList)obj;
					else if (obj is string[])
						return (string[])obj;
					else if(obj is string)
						return (string)obj;  
					else 
						return null;
				}
				else 
					return null;
			}
			set
			{
				// Same steps as DownOriented, with Rightward as both the key and the reverse-entry
				// value.
				AddLayoutRule(OrderDirection.Rightward, value);

				//DIR RULES HELPER ARRAY
				if (value is string)
				{
					object obj;
					if (GetLayoutRule("Possible_ConnectorRules", out obj))
						_allConnectors = (ArrayList)obj;
					
					AddLayoutRule(value, OrderDirection.Rightward);

					if (!_allConnectors.Contains(value))
						_allConnectors.Add(value);
				}
				else if (value is string[])
				{
					string[] values = (string[])value;

					object obj;
					if (GetLayoutRule("Possible_ConnectorRules", out obj))
						_allConnectors = (ArrayList)obj;

					for (int i = 0; i < values.Length; i++)
					{
						AddLayoutRule(values[i], OrderDirection.Rightward);

						if (!_allConnectors.Contains(values[i]))
							_allConnectors.Add(values[i]);
					}		
				}
				else if (value is ArrayList)
				{
					ArrayList ls = (ArrayList)value;

					object obj;
					if (GetLayoutRule("Possible_ConnectorRules", out obj))
						_allConnectors = (ArrayList)obj;
			
					for (int i = 0; i < ls.Count; i++)
					{
						AddLayoutRule(ls[i], OrderDirection.Rightward);

						if (!_allConnectors.Contains(ls[i]))
							_allConnectors.Add(ls[i]);
					}
				}

				AddLayoutRule("Possible_ConnectorRules", _allConnectors);
			}
		}

		/// <summary>
		///	 It accepts an arraylist of string values and/or one string value
		/// </summary>
		public object UpOriented
		{
			get
			{
				object obj;

				if (GetLayoutRule(OrderDirection.Upward, out obj))
				{
					if (obj is ArrayList)
						return (ArrayList)obj;
					else if (obj is string[])
						return (string[])obj;
					else if(obj is string)
						return (string)obj;  
					else 
						return null;
				}
				else 
					return null;
			}
			set
			{
				// Same steps as DownOriented, with Upward as both the key and the reverse-entry
				// value.
				AddLayoutRule(OrderDirection.Upward, value);

				//DIR RULES HELPER ARRAY
				if (value is string)
				{
					object obj;
					if (GetLayoutRule("Possible_ConnectorRules", out obj))
						_allConnectors = (ArrayList)obj;
					
					AddLayoutRule(value, OrderDirection.Upward);

					if (!_allConnectors.Contains(value))
						_allConnectors.Add(value);
				}
				else if (value is string[])
				{
					string[] values = (string[])value;

					object obj;
					if (GetLayoutRule("Possible_ConnectorRules", out obj))
						_allConnectors = (ArrayList)obj;

					for (int i = 0; i < values.Length; i++)
					{
						AddLayoutRule(values[i], OrderDirection.Upward);

						if (!_allConnectors.Contains(values[i]))
							_allConnectors.Add(values[i]);
					}		
				}
				else if (value is ArrayList)
				{
					ArrayList ls = (ArrayList)value;

					object obj;
					if (GetLayoutRule("Possible_ConnectorRules", out obj))
						_allConnectors = (ArrayList)obj;
			
					for (int i = 0; i < ls.Count; i++)
					{
						AddLayoutRule(ls[i], OrderDirection.Upward);

						if (!_allConnectors.Contains(ls[i]))
							_allConnectors.Add(ls[i]);
					}
				}

				AddLayoutRule("Possible_ConnectorRules", _allConnectors);
			}
		}
	}
}
