/*
 * Draws the editor status line and manages the open document tabs along with the editor settings
 * they share. StatusStripEx paints the caret position and input mode itself on each paint. TabForm
 * keeps the tab list, the index of the current tab, and one copy of each setting. Each setting
 * setter pushes its value to every open tab's editor and keeps it, so Add can give tabs opened
 * later the same values. Assigning CurrentTab also gathers the labels of the other tabs, so the
 * selected editor can see them as external labels. TabFormEnumerator walks the tab list in order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using System.Collections;
using WeifenLuo.WinFormsUI.Docking;

namespace Asm09win
{
	/// <summary>
	/// ステータスストリップ
	/// </summary>
	class StatusStripEx : StatusStrip
	{
		/// <summary>
		/// Pixel width and height of one "A" in the strip font; measured only in the constructor,
		/// so a later font change is not re-measured.
		/// </summary>
		int sx = 0;
		int sy = 0;
		/// <summary>
		/// Column and row shown by OnPaint; the row is passed first to the position format.
		/// </summary>
		public int CX { get; set; }
		public int CY { get; set; }
		public string Input { get; set; } = Asm09msg.Insert;

		public StatusStripEx() : base() { GetFontSize(); }
		protected override void OnPaint( PaintEventArgs e )
		{
			base.OnPaint( e );
      // The text is drawn over the strip, not placed in an item. Its x is the first item's width
      // minus the character count times the width of "A", which puts it roughly right-aligned in
      // that item: a 300-pixel item, 30 characters and sx of 7 start it at x = 90. The y value
      // centres one line height. Items must hold at least one item.
      var str = string.Format(Asm09msg.Position, CY, CX) + "        " + Input;
      e.Graphics.DrawString( str, this.Font, Brushes.Black,
					 new Point( Items[0].Width - str.Length * sx, ( Height - sy ) / 2 ) );
		}

		private void GetFontSize()
		{
			// MeasureText needs a Graphics, so a throwaway bitmap supplies one, and both are
			// disposed after measuring; NoPadding leaves out the extra side padding.
			var bmp = new Bitmap( 100, 100 );
			var g = Graphics.FromImage( bmp );
      var sz = TextRenderer.MeasureText( g, "A", this.Font, new Size( 100, 100 ), TextFormatFlags.NoPadding );
			sx = sz.Width;
			sy = sz.Height;
			g.Dispose();
			bmp.Dispose();
		}
	}

	/// <summary>
	/// タブを管理するクラス
	/// </summary>
	public class TabForm : IEnumerable
	{
    /// <summary>
    /// タブ
    /// </summary>
		List<frmDockTab> _tabs = new List<frmDockTab>();
    /// <summary>
    /// 現在のインデックス
    /// </summary>
		int _current = 0;
    /// <summary>
    /// Label tables of the tabs other than the current one, keyed by tab text; rebuilt on each
    /// CurrentTab assignment and read by GetExtLabels.
    /// </summary>
    public Dictionary<string, Dictionary<string, int>> Labels = new Dictionary<string, Dictionary<string, int>>();

    /// <summary>
    /// ラベルタブ幅
    /// </summary>
    int _tab1 = 8;
    /// <summary>
    /// ニーモニックタブ幅
    /// </summary>
    int _tab2 = 8;
    /// <summary>
    /// オペランドタブ幅
    /// </summary>
    int _tab3 = 8;
    /// <summary>
    /// タブ文字
    /// </summary>
    string _tabChar = "";
    /// <summary>
    /// 空白文字
    /// </summary>
    string _wspcChar = "";
    /// <summary>
    /// 改行文字
    /// </summary>
    string _nlChar = "";
    /// <summary>
    /// EOF文字
    /// </summary>
    string _eofChar = "";
    /// <summary>
    /// 横スクロールバー
    /// </summary>
    bool _hscroll = true;
    /// <summary>
    /// インデント
    /// </summary>
    bool _indent = true;

    /// <summary>
    /// 入力自動保管
    /// </summary>
    int _autocomplete;
    /// <summary>
    /// ニーモニック補正
    /// </summary>
    bool _iscase = true;
    /// <summary>
    /// 行番号
    /// </summary>
    bool _lineno = true;
    /// <summary>
    /// 定規
    /// </summary>
    bool _ruler = true;
    /// <summary>
    /// オペコード/疑似命令分離
    /// </summary>
    bool _sepop = true;
    /// <summary>
    /// TAB文字
    /// </summary>
    bool _tabspc;
    /// <summary>
    /// 特殊グラフィックス
    /// </summary>
    bool _undef = false;
    /// <summary>
    /// フォント
    /// </summary>
    Font _font = new Font( "ＭＳ Ｐゴシック", 11f );
    /// <summary>
    /// 改行、空白、タブの文字色
    /// </summary>
    Dictionary<char, Brush> _brush = new Dictionary<char, Brush>();
    /// <summary>
    /// シミュレーション
    /// </summary>
    bool _is6309 = false;
    /// <summary>
    /// 編集モード
    /// </summary>
    Common.EditMode _mode;

    /// <summary>
    /// インデックスゲッター
    /// </summary>
    /// <param name="index">インデックス</param>
    /// <returns>タブ文書</returns>
    public frmDockTab this[int index] { get { return _tabs[index]; } }
    /// <summary>
    /// テキストゲッター
    /// </summary>
    /// <param name="text">テキスト</param>
    /// <returns>タブ文書</returns>
    public frmDockTab this[string text]
    {
      get
      {
        foreach(var tab in _tabs)
        {
          // Matching is exact and case-sensitive; null comes back when no tab has that text.
          if( tab.Text.Equals( text ) ) return tab;
        }
        return null;
      }
    }
    /// <summary>
    /// 現在位置のゲッター
    /// </summary>
    public int Index { get { return _current; } }
    /// <summary>
    /// 現在のタブ名
    /// </summary>
    public string CurrentTab
    {
      // With no tabs, index 0 is out of range and this throws.
      get { return _tabs[_current].Text; }
      set
      {
        // Falls back to index 0 when no tab matches. Matching ignores case: setting "main.asm"
        // with tabs A.ASM, MAIN.ASM, B.ASM selects index 1 and fills Labels with A.ASM and B.ASM.
        // When two other tabs share a text, only the first one's labels are kept.
        _current = 0;
        Labels.Clear();
        for( int i = 0 ; i < _tabs.Count() ; i++ )
        {
          if( _tabs[i].Text.ToUpper().Equals( value.ToUpper() ) ) _current = i;
          else if( !Labels.ContainsKey( _tabs[i].Text ) )
            Labels.Add( _tabs[i].Text, _tabs[i].Edit.Labels );
        }
        // Must follow the loop, because GetExtLabels reads the Labels just rebuilt; the selected
        // editor receives the label names of every other tab.
        _tabs[_current].Edit.ExtLabels = GetExtLabels( _tabs[_current].Text );
      }
    }
    /// <summary>
    /// 編集用
    /// </summary>
    public Common.CodeEditor Edit
    {
      // Reads or replaces the editor of the current tab only; nothing is stored in this class.
      get { return _tabs[_current].Edit; }
      set { _tabs[_current].Edit = value; }
    }
    /// <summary>
    /// ラベルタブ幅
    /// </summary>
    public int Tab1
    {
      set
      {
        // Every setting setter below follows this pattern: push the value to each open editor,
        // then keep it in the field that Add copies onto new tabs.
        _tabs.ForEach( t => 
        {
          t.Edit.Tab1 = value;
        } );
        _tab1 = value;
      }
    }

    /// <summary>
    /// ニーモニックタブ幅
    /// </summary>
    public int Tab2
    {
      set
      {
        _tabs.ForEach( t =>
        {
          t.Edit.Tab2 = value;
        } );
        _tab2 = value;
      }
    }

    /// <summary>
    /// オペランドタブ幅
    /// </summary>
    public int Tab3
    {
      set
      {
        _tabs.ForEach( t =>
        {
          t.Edit.Tab3 = value;
        } );
        _tab3 = value;
      }
    }

    /// <summary>
    /// インデント
    /// </summary>
    public bool Indent
    {
      set
      {
        _tabs.ForEach( t =>
        {
          t.Edit.Indent = value;
        } );
        _indent = value;
      }
    }

    /// <summary>
    /// TAB文字
    /// </summary>
    public bool TabSpace
    {
      set
      {
        _tabs.ForEach( t =>
        {
          t.Edit.TabSpace = value;
        } );
        _tabspc = value;
      }
    }

    /// <summary>
    /// 入力自動保管
    /// </summary>
    public int AutoComplete
    {
      set
      {
        _tabs.ForEach( t =>
        {
          t.Edit.Autocomplete = value;
        } );
        _autocomplete = value;
      }
    }

    /// <summary>
    /// タブ文字
    /// </summary>
    public string TabChar
    {
      get { return _tabChar; }
      set
      {
        _tabs.ForEach( t =>
        {
          t.Edit.TabChar = value;
        } );
        _tabChar = value;
      }
    }

    /// <summary>
    /// 空白文字
    /// </summary>
    public string WSpcChar
    {
      get { return _wspcChar; }
      set
      {
        _tabs.ForEach( t =>
        {
          t.Edit.WSpcChar = value;
        } );
        _wspcChar = value;
      }
    }

    /// <summary>
    /// 改行文字
    /// </summary>
    public string NLChar
    {
      get { return _nlChar; }
      set
      {
        _tabs.ForEach( t =>
        {
          t.Edit.NLChar = value;
        } );
        _nlChar = value;
      }
    }

    /// <summary>
    /// EOF文字
    /// </summary>
    public string EOFChar
    {
      get { return _eofChar; }
      set
      {
        _tabs.ForEach( t =>
        {
          t.Edit.EOFChar = value;
        } );
        _eofChar = value;
      }
    }

    /// <summary>
    /// 改行、空白、タブの文字色
    /// </summary>
    public Dictionary<char, Brush> PaintBrush
    {
      get { return _brush; }
      set
      {
        _tabs.ForEach( t =>
        {
          t.Edit.PaintBrush = value;
        } );
        _brush = value;
      }
    }

    /// <summary>
    /// オートコンプリート
    /// </summary>
    public bool IsCase
    {
      // The getter reads the current editor, not _iscase, so it returns whatever that one editor
      // holds.
      get { return _tabs[_current].Edit.IsCase; }
      set
      {
        _tabs.ForEach( t =>
        {
          t.Edit.IsCase = value;
        } );
        _iscase = value;
      }
    }
    /// <summary>
    /// 行番号表示
    /// </summary>
    public bool LineNumber
    {
      set
      {
        _tabs.ForEach( t =>
        {
          t.Edit.LineNumber = value;
        } );
        _lineno = value;
      }
    }

    /// <summary>
    /// 定規表示
    /// </summary>
    public bool Ruler
    {
      set
      {
        _tabs.ForEach( t =>
        {
          t.Edit.Ruler = value;
        } );
        _ruler = value;
      }
    }

    /// <summary>
    /// 横スクロールバー表示
    /// </summary>
    public bool ShowHScrollBar
    {
      set
      {
        _tabs.ForEach( t =>
        {
          t.Edit.ShowHScrollBar = value;
        } );
        _hscroll = value;
      }
    }

    /// <summary>
    /// 編集済み
    /// </summary>
    public bool IsEdited
    {
      // True when at least one tab is edited; setting it marks or clears every tab at once.
      get { return _tabs.Any( t => t.IsEdited ); }
      set
      {
        _tabs.ForEach( t =>
        {
          t.IsEdited = value;
        } );
      }
    }

    /// <summary>
    /// 編集モード
    /// </summary>
    public Common.EditMode Mode
    {
      get { return _mode; }
      set
      {
        _tabs.ForEach( t =>
        {
          t.Edit.EditMode = value;
        } );
        _mode = value;
      }
    }

    /// <summary>
    /// 貼り付け
    /// </summary>
    public bool EnabledPaste
    {
      // Applied to open tabs only and not stored, so Add does not pass it to tabs added later.
      set
      {
        _tabs.ForEach( t =>
        {
          t.EnabledPaste = value;
        } );
      }
    }

    /// <summary>
    /// フォント
    /// </summary>
    public Font Font
    {
      get { return _font; }
      set
      {
        _tabs.ForEach( t =>
        {
          t.Edit.Font = value;
        } );
        _font = value;
      }
    }

    /// <summary>
    /// オペコード/疑似命令分離
    /// </summary>
    public bool SeparateOP
    {
      get { return _sepop; }
      set
      {
        _tabs.ForEach( t =>
        {
          t.Edit.SeparateOP09 = value;
        } );
        _sepop = value;
      }
    }

    /// <summary>
    /// 特殊グラフィックス
    /// </summary>
    public bool IsUndef
    {
      get { return _undef; }
      set
      {
        _tabs.ForEach( t =>
        {
          t.Edit.IsUndef = value;
        } );
        _undef = value;
      }
    }

    /// <summary>
    /// Pushed to every editor and stored for Add like the other settings; the getter returns the
    /// stored value.
    /// </summary>
    public bool Is6309
    {
      get { return _is6309; }
      set
      {
        _tabs.ForEach( t =>
        {
          t.Edit.Is6309 = value;
        } );
        _is6309 = value;
      }
    }

    /// <summary>
    /// IEnumerable インターフェイスを実装する
    /// </summary>
    /// <returns>タブ文書のエニュメレータ</returns>
    public IEnumerator<frmDockTab> GetEnumerator() { return new TabFormEnumerator( _tabs ); }
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

    /// <summary>
    /// タブの削除
    /// </summary>
    public void Clear()
    {
      // Each tab is closed and disposed before the list is emptied; the index and the label tables
      // are reset as well.
      foreach(var tab in _tabs)
      {
        tab.Close();
        tab.Dispose();
      }

      _tabs.Clear();
      _current = 0;
      Labels.Clear();
    }
    /// <summary>
    /// 名称を所有していればtrue
    /// </summary>
    /// <param name="text">名称</param>
    /// <returns>可否</returns>
    public bool Contains( string text ) { return _tabs.Any( t => t.Text.ToUpper().Equals( text.ToUpper() ) ); }
    /// <summary>
    /// カウンター
    /// </summary>
    /// <returns>数</returns>
    public int Count() { return _tabs.Count(); }
    /// <summary>
    /// 現在のタブ
    /// </summary>
    /// <returns>現在のタブ</returns>
    public frmDockTab Current() { return _tabs[_current]; }
    /// <summary>
    /// タブの追加
    /// </summary>
    /// <param name="tab">タブ</param>
    public void Add( frmDockTab tab )
    {
      // Copies every stored setting onto the new tab's editor before it joins the list, so a tab
      // opened after a setting changed matches the tabs already open. The new tab does not become
      // current; CurrentTab has to select it.
      tab.Edit.EditMode = _mode;
      tab.Edit.IsCase = _iscase;
      tab.Edit.SeparateOP09 = _sepop;
      tab.Edit.IsUndef = _undef;
      tab.Edit.Is6309 = _is6309;
      tab.Edit.Tab1 = _tab1;
      tab.Edit.Tab2 = _tab2;
      tab.Edit.Tab3 = _tab3;
      tab.Edit.TabSpace = _tabspc;
      tab.Edit.Indent = _indent;
      tab.Edit.Autocomplete = _autocomplete;
      tab.Edit.TabChar = _tabChar;
      tab.Edit.WSpcChar = _wspcChar;
      tab.Edit.NLChar = _nlChar;
      tab.Edit.EOFChar = _eofChar;
      tab.Edit.PaintBrush = _brush;
      tab.Edit.Font = _font;
      tab.Edit.LineNumber = _lineno;
      tab.Edit.Ruler = _ruler;
      tab.Edit.ShowHScrollBar = _hscroll;
      _tabs.Add( tab );
    }
    /// <summary>
    /// 現在のタブの削除
    /// </summary>
    public void Close()
    {
      // Closes, disposes and removes the tab at the current index; the index itself is left
      // unchanged here.
      var index = _current;
      _tabs[index].Close();
      _tabs[index].Dispose();
      _tabs.RemoveAt( index );
    }
    /// <summary>
    /// タブがあればtrue
    /// </summary>
    /// <param name="text">文書名称</param>
    /// <param name="tab">出力文書</param>
    /// <returns>可否</returns>
    public bool TryGetTab( string text, out frmDockTab tab )
    {
      // Like the string indexer, matching is case-sensitive, whereas Contains and CurrentTab
      // ignore case.
      tab = null;
      foreach(var t in _tabs)
      {
        if(t.Text.Equals(text))
        {
          tab = t;
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// ラベルの配列を作成
    /// </summary>
    /// <param name="fname"></param>
    /// <returns></returns>
    HashSet<string> GetExtLabels( string fname )
    {
      // Union of the label names in every stored table except the one keyed fname. Only keys are
      // taken and the values are ignored; the HashSet folds a name defined in several files into
      // one entry.
      var arr = new HashSet<string>();

      foreach( var labels in Labels.Where( kvp => !kvp.Key.Equals( fname ) ) )
      {
        foreach( var label in labels.Value )
        {
          arr.Add( label.Key );
        }
      }

      return arr;
    }
  }

  /// <summary>
  /// タブ文書のエニュメレータ
  /// </summary>
  class TabFormEnumerator : IEnumerator<frmDockTab>
  {
    /// <summary>
    /// 現在のインデックス
    /// </summary>
    int _current;
    /// <summary>
    /// タブ
    /// </summary>
    List<frmDockTab> _tabs = new List<frmDockTab>();
    /// <summary>
    /// エニュメレータのインスタンス化
    /// </summary>
    /// <param name="tabs">タブ文書</param>
    public TabFormEnumerator( List<frmDockTab> tabs ) { _current = -1; _tabs = tabs; }
    /// <summary>
    /// Holds nothing to release. The enumerator walks TabForm's own list object, not a copy, so
    /// tabs added or removed during enumeration change what is visited.
    /// </summary>
    public void Dispose() { }
    /// <summary>
    /// moveNext
    /// </summary>
    /// <returns>可否</returns>
    public bool MoveNext() { if( ++_current > _tabs.Count() - 1 ) return false; return true; }
    /// <summary>
    /// Returns to -1, the position before the first tab, so the next MoveNext lands on index 0.
    /// With two tabs, MoveNext returns true for 0 and 1, then false on moving to 2.
    /// </summary>
    public void Reset() { _current = -1; }
    /// <summary>
    /// カレント
    /// </summary>
    public frmDockTab Current { get { return _tabs[_current]; } }
    /// <summary>
    /// Non-generic view of the same element; reading it before the first MoveNext or after the end
    /// throws, since the index is out of range.
    /// </summary>
    object IEnumerator.Current { get { return _tabs[_current]; } }
  }
}
