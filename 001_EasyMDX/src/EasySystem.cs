using System;
using System.Collections.Generic;
using System.Text;

namespace EasyMDX {
    /// <summary>
    /// システムの機能を扱うクラス
    /// </summary>
    public static partial class EasySystem {
        /// <summary>
        /// 実行中のプロセスの名前をフルパス形式で取得します。
        /// </summary>
        public static string ExecutablePath { get { return System.Windows.Forms.Application.ExecutablePath; } }

        /// <summary>
        /// 実行中のプロセスの製品名を取得します。
        /// </summary>
        public static string ProductName { get { return System.Windows.Forms.Application.ProductName; } }
        
        /// <summary>
        /// 実行中のプロセスの製品のバージョンを取得します。
        /// </summary>
        public static string ProductVersion { get { return System.Windows.Forms.Application.ProductVersion; } }
        
        /// <summary>
        /// 実行中のプロセスの開始ディレクトリを取得します。
        /// </summary>
        public static string StartupPath { get { return System.Windows.Forms.Application.StartupPath; } }
        
        /// <summary>
        /// この 環境で使用されている改行記号を取得します。
        /// </summary>
        public static string NewLine { get { return System.Environment.NewLine; } }
        
        /// <summary>
        /// このプロセスのコマンドラインを返します。
        /// </summary>
        public static string CommandLine { get { return System.Environment.CommandLine; } }

        /// <summary>
        /// ローカル コンピュータの名前を取得します。
        /// </summary>
        public static string MachineName { get { return System.Environment.MachineName; } }
        
        /// <summary>
        /// プロセスを実行しているユーザーの名前を取得します。
        /// </summary>
        public static string UserName { get { return System.Environment.UserName; } }

        /// <summary>
        /// システム起動から現在までに経過したミリ秒数を取得します。
        /// </summary>
        public static int TickCount { get { return System.Environment.TickCount; } }
    }

    public static partial class EasySystem {
        /// <summary>
        /// コマンドライン引数を String 配列にして返します。
        /// 配列の最初の要素には、実行可能ファイルのパス名が格納されています。
        /// </summary>
        /// <returns></returns>
        public static string[] GetCommandLineArgs() {
            return System.Environment.GetCommandLineArgs();
        }
        
        /// <summary>
        /// Ｄｅｇｒｅｅを単位とした角度を Ｒａｄｉａｎを単位とした角度に
        /// 変換した結果を返します。
        /// </summary>
        /// <param name="degree">変換するＤｅｇｒｅｅ角。</param>
        /// <returns></returns>
        public static float DegreeToRadian(float degree) {
            return Microsoft.DirectX.Direct3D.Geometry.DegreeToRadian(degree);
        }
        
        /// <summary>
        /// 文字列のバイト数を取得します。
        /// </summary>
        /// <param name="sz">文字列</param>
        /// <returns>バイト数</returns>
        public static int GetByteCount(String sz) {
            // UTF-8 gives 1 byte for ASCII and 3 bytes for most Japanese characters, so "aあ"
            // counts as 4.
            return Encoding.UTF8.GetByteCount(sz);
        }        
        
        /// <summary>
        /// 指定の文字がワイド文字であるか判別します。
        /// </summary>
        /// <param name="c">文字</param>
        /// <returns>ワイド文字と判定されるならTrue</returns>
        public static bool IsWide(char c) {
            // Anything outside ASCII counts as wide here, including accented Latin letters, which
            // take 2 bytes; half-width kana take 3 bytes and also count as wide.
            return Encoding.UTF8.GetByteCount(c + "") > 1;
        }
        
        /// <summary>
        /// 半角文字列を全角文字列に変換します。
        /// </summary>
        /// <param name="sz">文字列</param>
        /// <returns>全角文字列</returns>
        public static String ToWide(String sz) {
            // Locale ID 0 uses the current system locale for the conversion.
            return Microsoft.VisualBasic.Strings.StrConv(sz, Microsoft.VisualBasic.VbStrConv.Wide, 0);
        }
        
        /// <summary>
        /// 全角文字列を半角文字列に変換します。
        /// </summary>
        /// <param name="sz">文字列</param>
        /// <returns>半角文字列</returns>
        public static String ToNarrow(String sz) {
            return Microsoft.VisualBasic.Strings.StrConv(sz, Microsoft.VisualBasic.VbStrConv.Narrow, 0);
        }
        
        /// <summary>
        /// 全角文字列をひらがなに変換します。
        /// </summary>
        /// <param name="sz">文字列</param>
        /// <returns>ひらがな文字列</returns>
        public static String ToHiragana(String sz) {
            return Microsoft.VisualBasic.Strings.StrConv(sz, Microsoft.VisualBasic.VbStrConv.Hiragana, 0);
        }
        
        /// <summary>
        /// 全角文字列をカタカナに変換します。
        /// </summary>
        /// <param name="sz">文字列</param>
        /// <returns>カタカナ文字列</returns>
        public static String ToKatakana(String sz) {
            return Microsoft.VisualBasic.Strings.StrConv(sz, Microsoft.VisualBasic.VbStrConv.Katakana, 0);
        }

        /// <summary>
        /// 参照を操作し、premax を min 以上 max 以下の範囲に収めます。
        /// （min との比較を先に行います）
        /// </summary>
        /// <param name="premax"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        public static void Within<T>(ref T premax, T min, T max) where T : IComparable {
            // With min above max the second check wins and premax ends at max.
            if(premax.CompareTo(min) < 0) {
                premax = min;
            }

            if(premax.CompareTo(max) > 0) {
                premax = max;
            }
        }
        /// <summary>
        /// 参照を操作し、premin を min 以上 max 以下の範囲に収めます。
        /// （max との比較を先に行います）
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="premin"></param>
        public static void Within<T>(T min, T max, ref T premin) where T : IComparable {
            // With min above max the later min check wins and premin ends at min; this ordering is
            // the only difference from the other overload.
            if(premin.CompareTo(max) > 0) {
                premin = max;
            }

            if(premin.CompareTo(min) < 0) {
                premin = min;
            }
        }

        /// <summary>
        /// a と b の値を交換します。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a"></param>
        /// <param name="b"></param>
        public static void Exchange<T>(ref T a, ref T b) {
            T temp = a;
            a = b;
            b = temp;
        }
        
        /// <summary>
        /// a と b の値を交換します。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a"></param>
        /// <param name="b"></param>
        public static void Exchange<T>(T a, T b) {
            // The parameters are copies, so the swap is lost on return and the caller's values
            // never change.
            T temp = a;
            a = b;
            b = temp;
        }
        
        /// <summary>
        /// インデックスとして指定された位置の入れ替えを行います。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="a"></param>
        /// <param name="b"></param>
        public static void Exchange<T>(IList<T> list, int a, int b) {
            // Indices must be valid for the list; a == b leaves it unchanged.
            T temp = list[a];
            list[a] = list[b];
            list[b] = temp;
        }
    }
}
