/*
 * Declares a partial, disposable AsmLib with its own ErrorInfo struct, option properties with
 * defaults, and abstract result members. It adds Execute overloads and a ToString that renders the
 * listing for an ANSI terminal. Execute(fname) reads the file itself and passes only the name and
 * lines on to the abstract Execute.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Common;

namespace AsmLibrary
{
    public abstract partial class AsmLib : IDisposable
    {
        #region *** 構造体 ***
        /// <summary>
        /// Value type holding one diagnostic; the fields mirror the constructor arguments.
        /// </summary>
        public struct ErrorInfo
        {
            /// <param name="message">エラーメッセージ</param>
            public string Message;
            /// <param name="sfile">ソースファイル名</param>
            public string SFile;
            /// <param name="sline">ソース行番号</param>
            public int SLine;
            /// <param name="lkey">対象データキー</param>
            public int LKey;
            /// <param name="type">エラータイプ</param>
            public int Type;
            /// <param name="code">エラーコード</param>
            public int Code;

            public ErrorInfo(int lkey, int type, int code, string message, string sfile, int sline)
            {
                LKey = lkey;
                Type = type;
                Code = code;
                Message = message;
                SFile = sfile;
                SLine = sline;
            }
        }
        #endregion

        #region *** 公開プロパティ ***
        public Encode.Encoding Encoding { get; set; }
        public bool IsLastPass { get; set; }
        /// <summary>
        /// MaxPass defaults to 20 here, and IsUndefined to true.
        /// </summary>
        public int MaxPass { get; set; } = 20;
        public bool IsUndefined { get; set; } = true;
        public bool IsCase { get; set; }
        public bool RemoveUnused { get; set; }
        public bool EnableCallBack { get; set; }
        public int OperandWidth { get; set; } = 12;
        public int OpcodeWidth { get; set; } = 5;
        public int LabelWidth { get; set; } = 8;
        #endregion

        public abstract int AsmMode { get; }
        public abstract KeyValuePair<int, string>[] AssembleList { get; }
        public abstract ErrorInfo[] ErrorInformation { get; }
        public abstract Dictionary<string, int> LabelInformation { get; }
        public abstract byte[] Object { get; }
        /// <summary>
        /// The library search path starts as the current directory.
        /// </summary>
        public string LibPath { get; set; } = Environment.CurrentDirectory;
        public abstract string SourceName { get; internal set; }
        protected int RCode;
        protected int StartAddr;
        protected int EndAddr;
        protected int EntryAddr;
        
        #region *** 外部主要メソッド ***

        /// <summary>
        /// アセンブラを実行
        /// </summary>
        /// <param name="source">ソース</param>
        /// <returns>0: 正常終了, -1: 警告あり, -2: エラー終了</returns>
        public abstract int Execute(string fname, string[] source);
        /// <summary>
        /// With an empty name, no source directory is added to LibPath.
        /// </summary>
        public int Execute(string[] source) => Execute("", source);
        public int Execute(string fname)
        {
            // A missing file throws FileNotFoundException before any reading; only the file name,
            // not its directory, is passed on.
            if (!File.Exists(fname)) throw new FileNotFoundException(AsmMsg.NotFoundFile + ": " + fname);
            return Execute(Path.GetFileName(fname), FileUtility.ReadTextEncode(fname, out var enc));
        }
        /// <summary>
        /// アセンブルソース行リスト
        /// </summary>
        public abstract string[] GetIncludedSource(string fname, string path, bool remove, bool kanji);
        /// <summary>
        /// インクルードファイル名リスト
        /// </summary>
        public abstract HashSet<string> GetFileNames(string fname);
        /// <summary>
        /// 式の値を返す
        /// </summary>
        public abstract int Calc32(string exp);
        public override string ToString()
        {
            // \x1b[2J clears the screen and \x1b[0;0H homes the cursor; each listing row starts
            // with a carriage return.
            return ("\x1b[2J\x1b[0;0H" + string.Join("\n", AssembleList.Select(item => "\r" + item.Value)));
        }
        /// <summary>
        /// アセンブラリソースを強制終了する
        /// </summary>
        public void Break()
        {
            // Sets the stored result code to -2.
            RCode = -2;
        }
        #endregion
    }
}
