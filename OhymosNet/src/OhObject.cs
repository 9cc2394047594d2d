using System;
using System.Text;

namespace OhymosNet
{
	/// <summary>
	/// class OhObject
	/// 
	/// Template class for OHYMOS.
	/// 
	/// To use OHYMOS template class, every class should inherit
	/// this class or its descendants.
	/// Every class has its name (and number) and its owner (_owner).
	/// When a class is included in another class,
	/// _owner self is automatically set by the class.
	/// 
	/// Ohymos objects (or derived from OhObject) has its name and number.
	/// </summary>
	public class OhObject
	{
		protected internal static string NEWLINE =
            System.Environment.NewLine;


        /// <summary>
        /// The name of the class.
        /// 
        /// e.g. "OhObject", "OhElement", "OhElementPort"
        /// </summary>
        protected internal string _className;

        /// <summary>
        /// The name of the object.
        /// 
        /// This is clarified when the object was born.
        /// </summary>
        protected internal string _objectName;

        /// <summary>
        /// The serial number of the object.
        /// 
        /// This is clarified when the object was born.
        /// </summary>
        protected internal int _objectNumber;

        /// <summary>
        /// The pointer to the object OUTSIDE which this object is included.
        /// 
        /// That is, the pointer will be @c NULL if this object is the outermost member.
        /// This variable can be accessed from the "OUTSIDE" object directly (because it is a member of the "OUTSIDE" object),
        /// but it is generally accessed through "Owner" and "TopOwner" get methods or the "setOwner" method.
        /// </summary>
        protected internal OhObject _owner;


		/// <param name="aObjName">object name</param>
		/// <param name="aObjNum">object number</param>
		public virtual void init(System.String aObjName, int aObjNum)
		{
			// Checked before the twice-set test, so a null name always gives ArgumentException.
			if (aObjName == null)
			{
				throw new System.ArgumentException(this.oPrintString("\t"));
			}
			// The name can be set only once; the constructors set it to null first, so the first
			// init call passes.
			if (_objectName != null)
			{
				throw new OhError("Error in OhObject.init(): Tried to set objectName twice." + NEWLINE + "\tYou called init(\"" + aObjName + "\"), " + aObjNum + ")" + NEWLINE + "\tfor the OhObject instance:" + NEWLINE + this.oPrintString("\t\t"));
			}
			_objectName = aObjName;
			_objectNumber = aObjNum;
		}


		/// <summary>
		/// Default constructor
		/// 
		/// name = none, number = -1,
		/// so that init() should be called before using.
		/// </summary>
		public OhObject()
		{
			_className = "OhObject";
			_objectName = null;
			_objectNumber = -1;
			_owner = null;
		}


		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="aObjName">object name</param>
		/// <param name="aObjNum">object number</param>
		public OhObject(System.String aObjName, int aObjNum)
		{
			// These fields are reset before init, so the once-only check in init starts from a
			// null name.
			_className = "OhObject";
			_objectName = null;
			_objectNumber = - 1;
			_owner = null;
			init(aObjName, aObjNum);
		}


		/// <summary>
		/// Get the name of the class.
		/// </summary>
		public System.String ClassName
		{
			get
			{
				return _className;
			}
		}


		/// <summary>
		/// Get the name of the object.
		/// </summary>
		public System.String ObjectName
    	{
			get
			{
				return _objectName;
			}
		}


		/// <summary>
		/// Get the serial number of the object.
		/// </summary>
		public int ObjectNumber
		{
			get
			{
				return _objectNumber;
			}
		}


		/// <summary>
		/// Get or set the the pointer to the object OUTSIDE which this object is included.
		/// </summary>
		/// <remarks>
		/// The set method sets the variable "_owner" once.
		/// </remarks>
		public OhObject Owner
		{
			get
			{
				return _owner;
			}
			set
			{
				// The owner can be set only once. Setting the same object again is allowed;
				// setting a different owner throws OhError with both owners in the message.
				if (value == null)
				{
					throw new System.ArgumentException(this.oPrintString("\t"));
				}
				if (_owner != null && _owner != value)
				{
					System.String s = _owner.oPrintString("    first : ") + value.oPrintString("    next  : ") + this.cPrintString("    ");
					throw new OhError("\"owner\" has already been set.", s);
				}
				_owner = value;
			}
		}


		/// <summary>
		/// Follows the owner chain to its outermost object. A cycle in the chain would never end;
		/// the once-only Owner setter makes cycles unlikely, but it does not rule them out.
		/// </summary>
		public OhObject TopOwner
		{
			get
			{
				OhObject topOwner = this;
				OhObject owner = _owner;

				while(owner != null)
				{
					topOwner = owner;
					owner = topOwner.Owner;
				} 

				return topOwner;
			}
		}


		/// <summary>
		/// absolute name
		/// </summary>
		public string AbsName
		{
			// Built from the outside in; e.g. owner "E" #1 holding port "P" #2 gives "/E__1/P__2".
			// The top level gets an empty prefix.
			get
			{
				StringBuilder an = new StringBuilder("");
                
				if (_owner == null)
				{
					an = an.Append("");
				}
					else
				{
					an = an.Append(_owner.AbsName);
				}
				an = an.Append("/");
				an = an.Append(_objectName);
				an = an.Append("__");
				an = an.Append(_objectNumber.ToString());

				return an.ToString();
			}

		}


		/// <summary>
		/// Compare object names and numbers.
		/// </summary>
		/// 
		/// @return boolean value
		/// @retval true Both object name and number are same.
		/// @retval false Either object name or number is different.
		public bool objCompare(System.String aClassName, System.String aObjName, int aObjNum)
		{
			// _objectName.Equals throws NullReferenceException if init has not been called.
			if (_objectName.Equals(aObjName) && _objectNumber == aObjNum && _className.Equals(aClassName))
				return true;
			else
				return false;
		}


		/// <summary>
		/// Compare object names and numbers.
		/// </summary>
		/// 
		/// @return boolean value
		/// @retval true Both object name and number are same.
		/// @retval false Either object name or number is different.
		public bool objCompare(System.String aObjName, int aObjNum)
		{
			if (_objectName.Equals(aObjName) && _objectNumber == aObjNum)
				return true;
			else
				return false;
		}


		/// <summary>
		/// Compare object names and numbers with a OhObject instance.
		/// </summary>
		/// 
		/// @return boolean value
		/// @retval true Both object name and number are same.
		/// @retval false Either object name or number is different.
		public bool objCompare(OhObject aObj)
		{
			if (aObj == null)
				return false;
			// Here the owner must be the same object, compared by reference, besides name, number
			// and class.
			if (aObj.ObjectName.Equals(_objectName) && aObj.Owner == _owner && aObj.ObjectNumber == _objectNumber && aObj.ClassName.Equals(_className))
				return true;
			else
				return false;
		}


		public virtual void cPrint(System.IO.StreamWriter aSw, System.String aHead)
		{
			aSw.Write(aHead + _className + " " + _objectName + " " + _objectNumber + NEWLINE);
		}


		public virtual void cPrint(System.IO.StringWriter aSw, System.String aHead)
		{
			aSw.Write(aHead + _className + " " + _objectName + " " + _objectNumber + NEWLINE);
		}


		public virtual System.String cPrintString(System.String aHead)
		{
			System.String result = aHead + _className + " " + _objectName + " " + _objectNumber + NEWLINE;
			return result;
		}


		public virtual void oPrint(System.IO.StreamWriter aSw, System.String aHead)
		{
			// The StreamWriter form puts one space after aHead; the StringWriter form puts two.
			aSw.WriteLine(aHead + " " + objectInfo());
			int depth = 0;
			OhObject p = Owner;
			while (p != null)
			{
				aSw.Write(aHead + "  _owner ");
				depth++;
				for (int i = 0; i < depth; i++) aSw.Write(">");
				aSw.WriteLine("  " + p.objectInfo());
				p = p.Owner;
			} 
		}


		public virtual void oPrint(System.IO.StringWriter aSw, System.String aHead)
		{
			aSw.WriteLine(aHead + "  " + objectInfo());
			int depth = 0;
			OhObject p = Owner;
			while (p != null)
			{
				aSw.Write(aHead + "  _owner ");
				depth++;
				for (int i = 0; i < depth; i++) aSw.Write(">");
				aSw.WriteLine("  " + p.objectInfo());
				p = p.Owner;
			} 
		}


		/// <summary>
		/// oPrintString is virtual and used inside exception messages here, so overrides must not
		/// throw.
		/// </summary>
		public virtual System.String oPrintString(System.String aHead)
		{
			System.IO.StringWriter sw = new System.IO.StringWriter();
			this.oPrint(sw, aHead);
			System.String s = sw.ToString();
			sw.Close();
			return s;
		}


		public virtual System.String objectInfo()
		{
			return _className + " " + _objectName + " " + _objectNumber;
		}


		public override System.String ToString()
		{
            StringBuilder sb = new StringBuilder();
			sb.Append(" " + this.objectInfo() + NEWLINE);
			for (OhObject p = _owner; p != null; p = p.Owner)
			{
				sb.Append("  _owner > " + p.objectInfo() + NEWLINE);
			} 

			return sb.ToString();
		}


		public virtual System.String basicInfo()
		{
			return "No basic info is given for " + _className + ".";
		}

	} //class OhObject
} //namespace OhymosNet
