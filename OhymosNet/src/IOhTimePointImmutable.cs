using System;

namespace OhymosNet
{
	/// <summary> Immutableな時点クラスへのインターフェース
	/// 非破壊性メソッドのみ<br/>
	/// 破壊性メソッドは、OhTimePointで定義する。<br/>
	/// version 2016-08-23
	/// </summary>
	public interface IOhTimePointImmutable
	{
		/// <summary>1年(365日)の秒数を定数として提供する。</summary>
		/// <returns>1年(365日)の秒数"OneYearInSec"</returns>
		long OneYearInSec { get; }

		/// <summary> 年を返す。</summary>
		/// <returns>年</returns>
		int Year { get; }

		/// <summary> 秒数を返す。</summary>
		/// <returns>秒数"Tsec"</returns>
		long Tsec { get; }

		/// <summary> 小数表記での秒を返す。</summary>
		/// <returns>小数表記での秒"Frac"</returns>
		double Frac { get; }

		/// <summary> カレンダー表示での切り捨てた数値の配列を返す。</summary>
		/// <returns>切り捨てた数値の配列"toCalendarArray"</returns>
		int[] toCalendarArray();

		/// <summary> 時刻を文字列に変換。</summary>
		/// <returns>カレンダー表示での小数切上げの文字列"toCalendarString"</returns>
		string toCalendarString();

		/// <summary> 自分と同じ新しいオブジェクトを生成。</summary>
		/// <returns>自分と同じ新しいオブジェクト"Clone"</returns>
		object Clone();

		/// <summary> 引数が自分自身であることを確かめる。</summary>
		/// <param name="arg">自分自身か確かめる参照値</param>
		/// <returns>自分自身!!:true他:false"Equals"</returns>
		bool Equals(Object arg);

		/// <summary> 指定した精度で引数と自分が等価であることを調べる。</summary>
		/// <param name="aObj">チェックする時間参照点</param>
		/// <param name="aEps">精度（秒）</param>
		/// <returns>等しいならばtrue:他はfalse</returns>
		bool equals(Object aObj, double aEps);

		/// <summary> 引数が自分より過去か未来か等価かを返す。</summary>
		/// <param name="aT">チェックする時間参照点</param>
		/// <returns>
		///	1:自分より過去
		///	0:等価
		///	-1:自分より未来</returns>
		int CompareTo(IOhTimePointImmutable aT);
	}
}
