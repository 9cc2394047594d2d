using System;
namespace OhymosNet
{
	/// <summary> OhDataFileFormatで扱うデータ類 </summary>
	[Serializable]
	public enum DataFileContent
	{
		/// <summary> 0: パラメータセット </summary>
		PARSET	= 0,
		/// <summary> 1: 初期状態ファイル </summary>
		INITIAL	= 1,
		/// <summary> 2: スタガードファイル </summary>
		SDPDATA	= 2
	}
}
