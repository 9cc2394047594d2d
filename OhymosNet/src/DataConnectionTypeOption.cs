using System;
using System.Collections;
namespace OhymosNet
{
	/// <summary> 時系列データベースに入力する時のデータ結合状態のタイプ </summary>
	public enum DataConnectionType
	{
		/// <summary>
		/// BROKENLINE is broken line.				時系列データベースに入力する時のデータ結合状態：折れ線結合 
		/// </summary>
		BROKENLINE,
		/// <summary>
		/// STEP is step.							時系列データベースに入力する時のデータ結合状態：ステップ
		/// </summary>
		STEP,			
		/// <summary>
		/// PULSE is pulsate.						時系列データベースに入力する時のデータ結合状態：孤立点
		/// </summary>
		PULSE,			
		/// <summary>
		/// NOINTP is no interpolate.				時系列データベースに入力する時のデータ結合状態：結合なし
		/// </summary>
		NOINTP
	}

	/// <summary> 時系列データベースに入力する時のデータ結合状態タイプに関するメソッドをまとめている。 </summary>
	[Serializable]
	public sealed class DataConnectionTypeOption
	{
		/// <summary> DataConnectionTypeのサイズ</summary>
		/// <returns>DataConnectionTypeのサイズ"DataConnectionType"</returns>
		public static int NumOfDCT
		{
			get
			{
				// The count is taken from the enum itself, so adding a member widens the range
				// parseDctVec accepts.
				Array arr = Enum.GetValues(typeof(DataConnectionType));
				return arr.Length;
			}
		}

		/// <summary> 入力されたintによって返ってくるデータの結合タイプを記した。</summary>
		/// <param name="k">入力された数値</param>
		/// <returns>その数値に対応するDataConnectionType</returns>
		public static DataConnectionType getDctType(int k)
		{
			// Enum.ToObject does not check range; callers such as parseDctVec check bounds first.
			return (DataConnectionType)Enum.ToObject(typeof(DataConnectionType), k);
		}

		/// <summary> 入力されたintによって返ってくるデータの結合文字列を記した。</summary>
		/// <param name="k">入力された数値</param>
		/// <returns>その数値に対応するDataConnectionTypeの文字列</returns>
		public static string getDctTypeStr(int k)
		{
			return Enum.GetName(typeof(DataConnectionType), k);
		}

		/// <summary> Tokenizerから文字列を取り出して、
		///	DataConnectionTypeのArrayListに変換する </summary>
		/// <param name="aStr">入力文字列</param>
		/// <returns>入力された文字列をDataConnectionTypeのArrayListにしたもの</returns>
		public static ArrayList parseDctVec(String aStr)
		{
			int lSize = 0;
			// The first token is the element count, followed by that many type numbers.
			ArrayList lAryList = ArrayList.Synchronized(new ArrayList());
			Tokenizer lToker = new Tokenizer(aStr);

			try {
				// Missing or non-numeric tokens surface as exceptions from int.Parse; a count of 0
				// gives an empty list, which getData cannot index.
				lSize = int.Parse(lToker.NextToken());
			} catch(FormatException e) { throw e; }

			if (lSize < 0) throw new FormatException("negative vector size");

			for (int i = 0; i < lSize; i++) {
				int n = int.Parse(lToker.NextToken());
				// Each number must lie in 0..NumOfDCT-1; NOINTP parses here, but getData and
				// getDataSum reject it.
				if (0 <= n && n < NumOfDCT) {
					lAryList.Add(getDctType(n));
				} else {
					throw new System.FormatException("invalid DataConnectionType number: " + n);
				}
			}

			return lAryList;
		} // parseDctVec(String aStr)
	}
}
