namespace OhymosNet
{
	/// <summary> 初期状態記入データのタイプ定義。 </summary>
	public enum InitialStateDataType
	{
		/// <summary> 下流端のみの記入データ</summary>
		ONLY_DOWN_STREAM_END,
		/// <summary> すべての区間の記入データ</summary>
		EVERY_SECTION
	}
}
