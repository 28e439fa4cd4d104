/*
 * Base for the assemblers. It defines the error record and the token model shared by the lexers:
 * Token, the cursor-based Tokens collection and its enumerator. It also holds mode constants,
 * option properties with defaults, and helpers that turn source lines into AsmText or remove color
 * codes. RCode is derived from ErrorInformation, so it reflects the subclass's last run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common;
using static Common.Encode;

namespace AsmLibrary
{
  public abstract class AsmLib
  {
    /// <summary>
    /// アセンブラのコールバック
    /// </summary>
    /// <param name="text">返答テキスト</param>
    /// <returns>中止する場合はfalseを返す</returns>
    public delegate bool CallBack(string text);
    /// <summary>
    /// Progress callback; Asm09Lib calls it only when EnableCallBack is set, and a false return
    /// aborts the passes.
    /// </summary>
    public CallBack SendMessage;

    /// <summary>
    /// エラー情報
    /// </summary>
    public class ErrorInfo
    {
      /// <summary>
      /// 選択用のキー値
      /// </summary>
      public int LKey;

      ///<summary>
      /// 情報:0  警告:-1  エラー:-2
      ///</summary>  
      public int Type = 0;
      public int Code = 0;
      public int SLine = 0;
      public string SFile = "";
      public string Message = "";
      /// <summary>
      /// Stores all fields as given; Type 0, -1 and -2 rank message, warning and error.
      /// </summary>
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

    /// <summary>
    /// Token categories; Tokens.Trim removes Blank tokens, and Eof marks reading past the end.
    /// </summary>
    public enum Type
    {
      Register = 0,       // AF,BC,DE,HL,SP IX,IY,A,B,C,D,E,H,L,パリティ
      Label = 10,         // ラベル記述
      Value = 20,         // 16進数
      Bit = 21,           // ビット番号
      String = 22,        // "～"
      Operator = 30,      // 括弧記号 ()[]{}
      Reserved = 40,      // 命令語
      SMacro = 42,        // マクロ命令語
      Prifix = 50,        // 追加命令語
      Other = 90,         // その他
      Blank = 96,
      Comment = 98,
      Eof = 99
    }

    public class Token
    {
      public string Text;
      public Type Type;
      public int Value;
      public string InnerText;

      public Token(string text, Type type, int val, string raw)
      {
        Text = text;
        Type = type;
        Value = val;
        InnerText = raw;
      }
      /// <summary>
      /// The default token is the end marker, with Text "eof" and Type Eof; Tokens returns it
      /// instead of throwing for any position outside the list.
      /// </summary>
      public Token()
      {
        Text = "eof";
        Type = Type.Eof;
        Value = 0;
        InnerText = "";
      }

      /// <summary>
      /// InnerText is not compared; the hash uses only Type, which equal tokens share.
      /// </summary>
      public override bool Equals(object obj)
      {
        if (obj == null || GetType() != obj.GetType())
        {
          return (false);
        }
        Token t = (Token)obj;
        return (Text.Equals(t.Text) && Type == t.Type && Value == t.Value);
      }
      public override int GetHashCode()
      {
        return ((int)Type);
      }
    }

    /// <summary>
    /// 列挙型Listのラッパいクラス
    /// </summary>
    public class Tokens : ICollection
    {

      #region プロパティ
      /// <summary>
      /// These act on the token at the cursor; past the end they read or write a fresh end token,
      /// so writes there are lost.
      /// </summary>
      public string Text { get { return Current().Text; } set { Current().Text = value; } }
      public Type Type { get { return Current().Type; } set { Current().Type = value; } }
      public int Value { get { return Current().Value; } set { Current().Value = value; } }
      public string InnerText { get { return Current().InnerText; } set { Current().InnerText = value; } }

      /// <summary>
      /// Count through ICollection; the public Count() method returns the same number.
      /// </summary>
      int ICollection.Count { get { return (_list.Count); } }
      object ICollection.SyncRoot { get { return (this); } }
      bool ICollection.IsSynchronized { get { return (false); } }
      #endregion

      // トークンのリスト
      private List<Token> _list = new List<Token>();

      /// <summary>
      /// コンストラクタ
      /// </summary>
      public Tokens()
      {
        _list.Clear();
        pos = 0;
      }
      /// <summary>
      /// コピーコンストラクタ
      /// </summary>
      public Tokens(Tokens t)
      {
        // Copies the list of references, so both collections share the same Token objects; the
        // cursor starts at 0.
        _list.Clear();
        _list.AddRange(t._list);
        pos = 0;
      }

      /// <summary>
      /// ICollection 
      /// </summary>
      /// <param name="list"></param>
      /// <param name="index"></param>
      void ICollection.CopyTo(Array list, int index)
      {
        foreach (Token item in _list)
        {
          list.SetValue(item, index);
          index = index + 1;
        }
      }

      /// <summary>
      /// IEnumerable 
      /// </summary>
      /// <returns></returns>
      IEnumerator IEnumerable.GetEnumerator()
      {
        // Enumerates the underlying list and ignores the cursor.
        return (new Enumerator<Token>(_list));
      }

      /// <summary>
      /// 添字用
      /// </summary>
      public Token this[int index]
      {
        // An out-of-range index gives a new end token.
        get { if (index < _list.Count && index >= 0) { return (_list[index]); } else { return new Token(); } }
      }

      // 処理途中のTokenの位置
      private int pos;

      /// <summary>
      /// 現在のポインタ
      /// </summary>
      public int Pos
      {
        get { return pos; }
        set { pos = value; }
      }


      /// <summary>
      /// 要素を削除
      /// </summary>
      /// <param name="index"></param>
      public void RemoveAt(int index)
      {
        _list.RemoveAt(index);
      }
      public void Add(string text, Type type)
      {
        _list.Add(new Token(text, type, 0, ""));
      }
      public void Add(string text, Type type, int val)
      {
        _list.Add(new Token(text, type, val, ""));
      }
      public void Add(string text, Type type, string inner)
      {
        _list.Add(new Token(text, type, 0, inner));
      }
      public void Add(Token t)
      {
        _list.Add(t);
      }
      /// <summary>
      /// Appends every token of another collection.
      /// </summary>
      public void Add(Tokens list)
      {
        foreach (Token item in list)
        {
          Add(item);
        }
      }
      public void Clear()
      {
        _list.Clear();
        pos = 0;
      }
      public int Count()
      {
        return (_list.Count);
      }
      public Token Current()
      {
        if (pos >= 0 && pos < _list.Count)
        { return (_list[pos]); }
        else
        { return new Token(); }
      }
      /// <summary>
      /// Looks one token past the cursor without moving it.
      /// </summary>
      public Token NextToken()
      {
        if (pos + 1 >= 0 && pos + 1 < _list.Count)
        { return (_list[pos + 1]); }
        else
        { return new Token(); }
      }
      /// <summary>
      /// Advances the cursor but never beyond Count, where Current is the end token.
      /// </summary>
      public int MoveNext()
      {
        if (++pos >= _list.Count) pos = _list.Count;
        return pos;
      }

      /// <summary>
      /// カレントのトークン種別を判定する
      /// </summary>
      /// <param name="type"></param>
      /// <returns></returns>
      public bool IsToken(Type type)
      {
        if (Current().Type == type)
        {
          return true;
        }
        return false;
      }

      /// <summary>
      /// 全トークンを文字列として返す
      /// </summary>
      /// <returns></returns>
      public string ToString()
      {
        // Concatenates token texts without separators, so blanks appear only where Blank tokens
        // remain. Declared without override, it applies only when called through a Tokens
        // reference.
        StringBuilder text = new StringBuilder();
        foreach (var item in _list)
        {
          text.Append(item.Text);
        }
        return text.ToString();
      }

      /// <summary>
      /// 指定テキストのトークンを含むか
      /// </summary>
      /// <param name="text"></param>
      /// <returns></returns>
      public bool Contains(string text)
      {
        // Exact, case-sensitive match on token text.
        foreach (Token walk in _list)
        {
          if (walk.Text.Equals(text))
          {
            return (true);
          }
        }
        return false;
      }
      /// <summary>
      /// Splits on comma tokens.
      /// </summary>
      public Tokens[] Split()
      {
        return Split(",");
      }
      public Tokens[] Split(string sep)
      {
        // Splits at tokens whose text equals sep. There is always at least one part, and empty
        // parts are kept: 1,,2 gives three parts with the middle one empty.
        List<Tokens> list = new List<Tokens>();
        Tokens buff = new Tokens();
        foreach (Token walk in _list)
        {
          if (walk.Text.Equals(sep))
          {
            list.Add(buff);
            buff = new Tokens();
          }
          else
          {
            buff.Add(walk);
          }
        }
        list.Add(buff);
        return (list.ToArray());
      }

      /// <summary>
      /// Trim
      /// </summary>
      /// <returns></returns>
      public Tokens Trim()
      {
        // Removes Blank tokens anywhere, not only at the ends; the result starts with its cursor
        // at 0.
        Tokens list = new Tokens();
        foreach (Token walk in _list)
        {
          if (walk.Type != Type.Blank)
          { list.Add(walk); }
        }
        return list;
      }

      /// <summary>
      /// コンマ以降を保護しながらn分割する
      /// </summary>
      /// <param name="n"></param>
      /// <returns></returns>
      public Tokens[] Divide(int n)
      {
        // Splits at the first n commas and keeps the rest whole: Divide(1) on #1,5,X gives #1 and
        // 5,X.
        List<Tokens> list = new List<Tokens>();
        Tokens buff = new Tokens();
        for (int i = 0; i < _list.Count; i++)
        {
          if (_list[i].Text.Equals(","))
          {
            list.Add(buff);
            buff = new Tokens();
            if (--n <= 0)
            {
              for (i++; i < _list.Count; i++)
              {
                buff.Add(_list[i]);
              }
              break;
            }
          }
          else
          {
            buff.Add(_list[i]);
          }
        }
        list.Add(buff);
        return list.ToArray();
      }
    }

    /// <summary>
    /// ICollectionのEnumerator（コレクション内を列挙する．）
    ///  t1|null|t2|null|t3| 
    ///              ↑
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class Enumerator<T> : IEnumerator
    {
      /// <summary>
      /// Starts before the first element, at -1.
      /// </summary>
      private int _cursor;
      object IEnumerator.Current
      {
        get
        {
          // Reading before the first MoveNext or after the end throws.
          if (_cursor < 0 || _cursor >= _list.Count)
          {
            throw new InvalidOperationException();
          }
          return (_list[_cursor]);
        }
      }
      private List<T> _list = new List<T>();
      public Enumerator() { }
      /// <summary>
      /// コンストラクタ
      /// </summary>
      /// <param name="list"></param>
      public Enumerator(List<T> list)
      {
        _cursor = -1; _list = list;
      }
      /// <summary>
      /// IEnumerator
      /// </summary>
      void IEnumerator.Reset() { _cursor = -1; }
      /// <summary>
      /// IEnumerator
      /// </summary>
      /// <returns></returns>
      bool IEnumerator.MoveNext()
      {
        // Stops at Count and returns false there.
        if (_cursor < (_list.Count)) _cursor += 1;
        return !(_cursor == _list.Count);
      }
    }

    /// <summary>
    /// アセンブラの種別
    /// </summary>
    public const int MC6809 = 0;
    /// <summary>
    /// Values returned by AsmMode.
    /// </summary>
    public const int OS9 = 1;
    public const int I8080 = 2;
    public const int Z80 = 3;

    public abstract int AsmMode { get; }

    /// <summary>
    /// ソース名
    /// </summary>
    public abstract string SourceName { get; internal set; }

    /// <summary>
    /// ライブラリパス
    /// </summary>
    public string LibPath { get; set; } = "";

    /// <summary>
    /// 多重パス
    /// </summary>
    public int MaxPass { get; set; } = 255;

    /// <summary>
    /// 未定義ラベルの削除指定(false:警告／true:削除)
    /// </summary>
    public bool RemoveUnused { get; set; } = true;

    /// <summary>
    /// ラベルの大小文字(false:同一視／true:判別)
    /// </summary>
    public bool IsCase { get; set; } = true;

    /// <summary>
    /// エンコードの種別  
    /// </summary>
    public Common.Encode.Encoding Encoding { get; set; } = Common.Encode.Encoding.SJIS;

    /// <summary>
    /// ラベル欄の長さ
    /// </summary>
    public int LabelWidth { get; set; } = 10;

    /// <summary>
    /// オペコード欄の長さ
    /// </summary>
    public int OpcodeWidth { get; set; } = 8;

    /// <summary>
    /// オペランド欄の長さ
    /// </summary>
    public int OperandWidth { get; set; } = 12;

    /// <summary>
    /// アドレス情報
    /// </summary>
    public int StartAddr { get; internal set; } = 0;
    /// <summary>
    /// Set by the subclass after the last pass: StartAddr and EndAddr are the lowest and highest
    /// assembled addresses.
    /// </summary>
    public int EndAddr { get; internal set; } = 0;
    /// <summary>
    /// Entry point from END, or StartAddr when END gives none.
    /// </summary>
    public int EntryAddr { get; internal set; } = 0;

    /// <summary>
    /// 宣言されていない命令を扱うか
    /// </summary>
    public bool IsUndefined { get; set; } = false;

    /// <summary>
    /// コールバックを有効にするか
    /// </summary>
    public bool EnableCallBack { get; set; }

    /// <summary>
    /// ソースリスト
    /// </summary>
    public abstract KeyValuePair<int, string>[] AssembleList { get; }

    /// <summary>
    /// エラー情報
    /// </summary>
    public abstract ErrorInfo[] ErrorInformation { get; }

    /// <summary>
    /// ラベル情報
    /// </summary>
    public abstract Dictionary<string, int> LabelInformation { get; }

    /// <summary>
    /// アセンブル結果
    /// </summary>
    public abstract byte[] Object { get; }

    /// <summary>
    /// ソース行をAsmTextの配列に変換する
    /// </summary>
    internal AsmText[] GetAsmText(string fname, string[] source)
    {
      AsmText[] linelist = new AsmText[source.Length];
      for (int i = 0; i < source.Length; i++)
      {
        linelist[i] = new AsmText(source[i], fname, i);
      }
      return (linelist);
    }

    /// <summary>
    /// 着色した文字列に対して行の長さを取得するため. 
    /// </summary>
    public string GetUncoloredText(string text)
    {
      System.Text.StringBuilder textRep = new System.Text.StringBuilder(text);
      for (int i = 16; i < 32; i++)
      {
        textRep.Replace(((char)i).ToString(), "");
      }
      return (textRep.ToString());
    }

    /// <summary>
    /// エラーコードの取得
    /// -2 :オブジェクトが生成できなかった
    /// -1 :警告がある
    ///  0 :正常に終了した
    /// </summary>
    public int RCode
    {
      get
      {
        if (ErrorInformation.Count(e => e.Type == -2) > 0) return -2;
        if (ErrorInformation.Count(e => e.Type == -1) > 0) return -1;
        return 0;
      }
    }

    /// <summary>
    /// アセンブルを実行する
    /// </summary>
    /// <param name="fname"></param>
    /// <param name="source"></param>
    /// <returns></returns>
    public abstract int Execute(string fname, string[] source);

    /// <summary>
    /// アセンブルする前に，あるソースが複数のソースファイルから構成されている場合に
    /// 一つのソースにまとめて出力する．
    /// </summary>
    /// <param name="fname"></param>
    /// <param name="libPath"></param>
    /// <param name="remove"></param>
    /// <param name="kanji"></param>
    /// <returns></returns>
    public abstract string[] GetIncludedSource(string fname, string libPath, bool remove, bool kanji);

    /// <summary>
    /// マクロファイルとインクルードファイル名の取得
    /// </summary>
    public abstract HashSet<string> GetFileNames(string fname);

    /// <summary>
    /// 即時計算専用
    /// </summary>
    public abstract int Calc32(string exp);

  }
}
