using System;
using System.Collections;

namespace OhymosNet
{
  /// <summary>
  /// <code>OhArrayList</code> is a kind of <code>ArrayList</code>, and 
  /// supports functions from <code>removeHeadRange</code>, which are not supported by <code>ArrayList</code> class.
  /// </summary>
  [Serializable]
  public class OhArrayList : ArrayList {
    protected internal int _startIndex=0;

    public OhArrayList() : base() {
      _startIndex = 0;
    }

    // VARIABLES
    #region value

    /// <summary>
    /// Get or set the start index
    /// </summary>
    public virtual int StartIndex {
	   get
	   {
	     return _startIndex;
	   } 
	    set
	   {
		 _startIndex=value;
	   }
    }
    #endregion value


    // COMPUTATION
    #region computation
    /// <summary>
    /// This is a member function of <code>ArrayList</code>, but I defined them to be 
    /// compatible among <code>OhArrayList</code> and <code>ArrayList</code>.
    /// </summary>
    /// <param name="aFrom">a start point</param>
    /// <param name="aTo">a last point</param>
    public void removeRange(int aFrom,int aTo) {
      // Takes an exclusive end index instead of a count. Example: removeRange(2,5) removes the
      // elements at 2, 3 and 4.
      RemoveRange(aFrom,aTo-aFrom);
    }

    /// <summary>
    /// Remove the head part from 0 to <code>aIndex</code>.
    /// </summary>
    /// <param name="aIndex">a index from which to remove</param>
    public virtual void removeHeadRange(int aIndex) {
      // Indices below _startIndex are already treated as removed. For lists of 12 or more
      // elements, a cut in the first quarter only moves _startIndex, avoiding an O(n) shift.
      // Otherwise the head is physically removed and the offset reset to 0.
      if(aIndex < _startIndex){
        return;
      }else if(Count>=12 && aIndex<Count/4){
        _startIndex = aIndex;
      }else {
        removeRange(0,aIndex);
        _startIndex = 0;
      }
    }

    public virtual object LastElement {
      get {
        // Throws when the list is empty.
        return this[Count - 1];
      }
    }

    #endregion computation

    // ADD
    #region arraylist's add method
    /// <summary>
    /// Add object <code>o</code> to last.
    /// </summary>
    /// <param name="o"></param>
    /// <returns></returns>
    public override int Add(object o) {
      return base.Add(o);
    }
    #endregion
  }
}
