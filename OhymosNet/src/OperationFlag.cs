using System;
namespace OhymosNet
{
	/// <summary> 演算フラグ方 </summary>
	[Serializable]
	public enum OperationFlag
	{
		/// <summary> 演算が行われていない </summary>
		E_UNDONE,
		/// <summary> 演算が終了している </summary>
		E_DONE,
		/// <summary> 既に値が該当する </summary>
		E_ALREADY
	}
}
