using System;

namespace OhymosNet
{
	/// <summary>	Immutableな時刻へのインターフェース </summary>
	public interface IOhTimeImmutable
	{
		/// <summary> 秒数を返す </summary>
		/// <returns> 秒数 </returns>
		long Sec { get; }

		/// <summary> 小数表記での秒を返す </summary>
		/// <returns> 小数秒 </returns>
		double Frac { get; }

		/// <summary> 等価であることを秒数レベルで確認する。</summary>
		/// <param name="anObj"> Objectクラスの時刻との等価性を検査する. nullや別クラスの場合はfalse.</param>
		/// <returns>時刻等価性判定結果 (true:等価 false:非等価)</returns>
		bool Equals(System.Object anObj);

		/// <summary> ある許容誤差を与え、等しいことを判定する。</summary>
		/// <param name="anObj">	Objectクラスの時刻 </param>
		/// <param name="anEps">	許容誤差（秒）</param>
		/// <returns>
		/// 時刻等価性判定結果 (true:等価 false:非等価）
		/// </returns>
		bool equals(System.Object anObj, double anEps);

		/// <summary> 時刻を秒単位に変換する。</summary>
		/// <returns> 秒単位に変換した時刻</returns>
		double toDouble();
	}
}
