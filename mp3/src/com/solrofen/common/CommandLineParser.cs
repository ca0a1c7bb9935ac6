/*
 * Splits command-line arguments into declared named parameters and leftover positional arguments.
 * Callers register names with AddParam, then call Parse once, then read results through
 * GetParamValue, GetParam or GetArguments. Every CommandLineItem checks the same shared copy of
 * the arguments and nulls out each entry it consumes. After that, Parse collects whatever is still
 * non-null as the leftovers. Flags get the boolean true as their value, options get the following
 * string, and anything not found stays null.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace com.solrofen.common
{
	/// <summary>
	//- Use this class to make command-line arguments easier.
	/// </summary>
	public class CommandLineParser
	{
        #region data

		/// <summary>
		//- Keep a copy of the args in this array.
		/// </summary>
		protected string[] _args = null;

		/// <summary>
		//- Keep the non-formalized args in this collection, or leftovers.
		/// </summary>
		protected ArrayList _arguments = new ArrayList();

		/// <summary>
		//- Store the formal params in this collection, which will get checked.
		/// </summary>
		protected Hashtable _commandLineItems = new Hashtable();
        #endregion Data

        #region Ctor

        /// <summary>
        //- Pass the args to the constructor, such as from Main(string[] args)
        /// </summary>
        /// <param name="args">
        //- Give the incoming args in the string[]
        /// </param>
        public CommandLineParser( string[] args )
        {
            // Nulling consumed entries works on this copy, so the caller's array is not changed. A
            // null args array fails here.
            _args = (string[])args.Clone();
        }
        #endregion Ctor

        /// <summary>
		//- Add params one by one.
		/// </summary>
		/// <param name="name">
		//- The name of the param in query.  i.e. "-mode"
		/// </param>
		/// <param name="isFlag">
		//- True when this param is just a flag.  False when we're expecting "-mode" followed by something else, such as "mine" or "cut", etc.
		/// </param>
		public void AddParam ( string name, bool isFlag )
		{
			// Hashtable.Add throws on a duplicate name, so each parameter can be registered only
			// once.
			_commandLineItems.Add (name, new CommandLineItem(name, isFlag));
		}
		
		/// <summary>
		//- Call this after the params have been added to extract the params and leftover
		//- args.
		/// </summary>
		public void Parse()
		{
			// Items are checked in Hashtable order, which is unspecified. This does not matter for
			// consumption, because a name must start with "-" and a taken value never does.
			foreach (CommandLineItem item in _commandLineItems.Values)
			{
				item.Check(_args);
			}

			// Now go through and gather up the leftovers
			for (int i = 0; i < _args.Length; ++i)
			{
				if (_args[i] != null)
				{
					_arguments.Add (_args[i]);
				}
			}
		}

        #region getters
        
        /// <summary>
		//- Use this to get the value of the named param.  Pass in the name (same as added.)
		/// </summary>
		/// <param name="name">
		//- The name of the param to get.  Must be done after Parse has been called.
		/// </param>
		/// <returns></returns>
		public object GetParamValue(string name)
		{
			if (_commandLineItems.Contains (name))
			{
				// Returns true for a flag that was found, the following string for an option, and
				// null when the name was absent or never registered.
				return (_commandLineItems[name] as CommandLineItem).Value;
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		//- The gets the CommandLineItem, which contains useful methods.
		/// </summary>
		/// <param name="name">
		//- The name of the CommandLineItem return.  Same as called when added.
		//- <see cref="AddParam"/>
		/// </param>
		/// <returns></returns>
		public CommandLineItem GetParam (string name)
		{
			// Returns null for a name that was never added, because the Hashtable indexer yields
			// null for a missing key.
			return _commandLineItems [name] as CommandLineItem;
		}
		
		/// <summary>
		//- This gets the leftover args after the params have been extracted.
		/// </summary>
		/// <returns></returns>
		public ArrayList GetArguments ()
		{
			// The live internal list is returned, so callers that change it also change the
			// parser's state.
			return _arguments;
		}
        #endregion getters
    }

	/// <summary>
	//- This is a CommandLineItem, such as "-find" followed by "mine";
	//- you will have that CommandLineItem as "-find" and later mine = (string)item.Value;
	/// </summary>
	public class CommandLineItem
	{
        #region Data
        
        /// <summary>
		//- The name of this CommandLineItem.
		/// </summary>
		protected string _name = "";

		/// <summary>
		//- Whether this item is a flag or not.  Just a flag, or an option marker, such as "-mode" or not.
		/// </summary>
		protected bool _isFlag = false;

		/// <summary>
		//- The value of this item, such as "mine"
		/// </summary>
		protected object _value = null;

		/// <summary>
		//- This matches this CommandLineItem name.
		/// </summary>
		protected Regex _regex = null;
        #endregion Data

        #region Ctor
        
        /// <summary>
		//- Pass in the name and if this is a flag or not.
		/// </summary>
		/// <param name="name">
		//- The name of this CommandLineItem
		/// </param>
		/// <param name="isFlag">
		//- True if this CommandLineItem is only a flag.  False if it's an option, such as "-single" or "-mode"
		/// </param>
		public CommandLineItem (string name, bool isFlag)
		{
			_name = name;
			_isFlag = isFlag;
			SetRegex();
		}
        #endregion Ctor

        /// <summary>
		//- Set the regex for this CommandLineItem.
		/// </summary>
		protected void SetRegex()
		{
			// The name goes into the pattern unescaped, so regex metacharacters in it act as
			// pattern syntax. One or more leading dashes match, which means "-mode" and "--mode"
			// both hit while a bare "mode" does not.
			string reg = @"^[-]+" + _name + "$";
			_regex = new Regex(reg);
		}
		
		/// <summary>
		//- Call this with the args you get in Main, which checks this CommandLineItem and pulls
		//- out of the args all the items which match.  So, mode = "Find" after, and if this is a Flag only,
		//- sets the value to true.
		/// </summary>
		/// <param name="args"></param>
		public void Check(string[] args)
		{
			// Only the first matching occurrence is consumed. A repeated flag or option stays in
			// the args and ends up among the leftovers.
			for (int i = 0; (args != null) && (i < args.Length ); ++i)
			{
				if ((args[i] != null) && (_regex.IsMatch(args[i])))
				{
					args[i] = null; // Clear it so it doesn't end up in the leftovers.

					// Okay we have a match, see if its a flag or not
					if (_isFlag)
					{				
						_value = true;
						return; // We done dude.
					}
					else
					{
						// Okay we're not a flag, so this param must be of the for -l thing
						// where the next item in the array is what we want.
						if (i + 1 < args.Length)
						{
							// A following argument that starts with "-" is not taken as the value.
							// With "-n -5", for example, the value stays null and "-5" becomes a
							// leftover.
							if (args[i + 1] != null && !args[i + 1].StartsWith("-"))
							{
								// Oka it has a value
								_value = args[i + 1];
								
								// Mark it used
								args[i + 1] = null;
							}
						}

						break;
					}
				}
			}
		}
		#region properties
        
        public string Name 
		{
			get
			{
				return _name;
			}
		}
		public object Value
		{
			get
			{
				return _value;
			}
		}
		public bool IsFlag
		{
			get
			{
				return _isFlag;
			}
		}
        #endregion properties
    }
}
