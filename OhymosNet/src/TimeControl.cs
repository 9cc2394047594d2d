using System;

namespace OhymosNet
{
	/// <summary> 親子関係を持っていて、親の時刻が終了時刻を超えていたときに外部変数計算を行わずに
	/// 処理を終了するためのフラグ </summary>
	[Serializable]
	public enum TimeControl
	{
		/// <summary>
		/// GO_BEYOND_TERMINAL_TIME	 終了時刻を超えても時刻経過する
		/// </summary>
		GO_BEYOND_TERMINAL_TIME,	// 終了時刻を超えても時刻経過する
		/// <summary>
		/// DO_NOT_GO_BEYOND_TERMINAL_TIME	終了時刻を超えたらを時刻経過しない
		/// </summary>
		DO_NOT_GO_BEYOND_TERMINAL_TIME	// 終了時刻を超えたらを時刻経過しない
	}
}
