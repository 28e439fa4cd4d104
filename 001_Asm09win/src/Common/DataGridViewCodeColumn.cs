/*
 * Provides a grid column whose cells paint their string value as syntax-colored code. The column
 * accepts only DataGridViewCodeCell as its template. When a cell paints its content, it passes the
 * value through a Code object's ColorText, which separates embedded color characters from the
 * text. It then draws each run of same-colored characters with the brush PaintBrush maps to that
 * color. A run whose text equals Hilite, compared case-insensitively unless IsCase is set, is also
 * shaded with the translucent Hilite brush.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Drawing.Printing;

namespace Common
{
    public class DataGridViewCodeColumn : DataGridViewTextBoxColumn
    {
        public DataGridViewCodeColumn()
        {
            this.CellTemplate = new DataGridViewCodeCell();
        }

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // Any other cell type is rejected with InvalidCastException, so every cell created
                // from this column paints colored code.
                if (!(value is DataGridViewCodeCell))
                {
                    throw new InvalidCastException("DataGridViewCodeCellオブジェクトを指定してください。");
                }
                base.CellTemplate = value;
            }
        }
    }

    public class DataGridViewCodeCell : DataGridViewTextBoxCell
    {
        internal Size FontSize { get; set; }

        /// <summary>
        /// When true, a run must equal Hilite exactly; when false, both are uppercased before
        /// comparing, so Hilite must be set before painting.
        /// </summary>
        internal bool IsCase { get; set; }
        internal string Hilite { get; set; }

        /// <summary>
        /// シンタックスハイライト用ブラシ配列
        /// </summary>
        internal Dictionary<char, Brush> PaintBrush { get; set; } = new Dictionary<char, Brush>()
        {
            {COLOR.Fore   , Brushes.Black },
            {COLOR.Back   , Brushes.White },
            {COLOR.Line   , Brushes.SteelBlue},
            {COLOR.Addr   , Brushes.DarkBlue},
            {COLOR.Label  , Brushes.DarkCyan},
            {COLOR.Opcode , Brushes.Purple},
            {COLOR.Directive, Brushes.Blue},
            {COLOR.String , Brushes.IndianRed},
            {COLOR.Macro  , Brushes.Blue},
            {COLOR.Comment, Brushes.Green},
            {COLOR.Error  , Brushes.Crimson },
            {COLOR.Warning, Brushes.Blue},
            {COLOR.Control, Brushes.DarkGray},
            {COLOR.Selected, new SolidBrush(Color.FromArgb(64,0,0,255))},
            {COLOR.Hilite  , new SolidBrush(Color.FromArgb(16,0,0,0))},
            {COLOR.Cursor  , new SolidBrush(Color.FromArgb(128,0,0,0))},
        };
        /// <summary>
        /// Created on first paint and reused; each PrintText call overwrites its text, widths and
        /// colors.
        /// </summary>
        private Code code;    //  作業用コード

        public DataGridViewCodeCell() : base()
        {
        }

        /// <summary>
        /// 値の型を返す
        /// </summary>
        public override Type ValueType
        {
            get
            {
                return typeof(string);
            }
        }

        /// <summary>
        /// 新規作成時の初期値を返す
        /// </summary>
        public override object DefaultNewRowValue
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// クローンを作成
        /// </summary>
        public override object Clone()
        {
            // PaintBrush is copied as a reference, so the clone shares the same dictionary and
            // brushes.
            DataGridViewCodeCell cell = (DataGridViewCodeCell)base.Clone();
            cell.FontSize = this.FontSize;
            cell.IsCase = this.IsCase;
            cell.Hilite=this.Hilite;
            cell.PaintBrush = this.PaintBrush;
            return cell;
        }

        /// <summary>
        /// セルの描画
        /// </summary>
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds,
            int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            if ((paintParts & DataGridViewPaintParts.Border) == DataGridViewPaintParts.Border)
            {
                // 枠線を描画
                this.PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
            }

            // 枠線を取得
            Rectangle borders = this.BorderWidths(advancedBorderStyle);
            Rectangle frame = new Rectangle(
                cellBounds.Left + borders.Left,
                cellBounds.Top + borders.Top,
                cellBounds.Width - borders.Right,
                cellBounds.Height - borders.Bottom);

            // セルの背景色を取得
            Color color;
            // The selection color is used only when the cell is selected and the grid asked for
            // the selection background.
            if (((cellState & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected) &&
                ((paintParts & DataGridViewPaintParts.SelectionBackground) == DataGridViewPaintParts.SelectionBackground))
            {
                color = cellStyle.SelectionBackColor;
            }
            else
            {
                color = cellStyle.BackColor;
            }

            // 背景を描画
            if ((paintParts & DataGridViewPaintParts.Background) == DataGridViewPaintParts.Background)
            {
                using (SolidBrush brush = new SolidBrush(color))
                {
                    graphics.FillRectangle(brush, frame);
                }
            }

            // セルの内部余白を取得
            frame.Offset(cellStyle.Padding.Right, cellStyle.Padding.Top);
            frame.Width = frame.Width - cellStyle.Padding.Horizontal;
            frame.Height = frame.Height - cellStyle.Padding.Vertical;

            // 表示部を描画
            if ((paintParts & DataGridViewPaintParts.ContentForeground) == DataGridViewPaintParts.ContentForeground)
            {
                string str = formattedValue.ToString();
                // Leaves a 2-pixel margin on every side before drawing the colored text.
                frame.Inflate(-2, -2);

                PrintText(graphics, frame, cellStyle.Font, str);
            }

            // エラーアイコンを描画
            if ((paintParts & DataGridViewPaintParts.ErrorIcon) == DataGridViewPaintParts.ErrorIcon &&
                this.DataGridView.ShowCellErrors &&
                !string.IsNullOrEmpty(errorText))
            {
                Rectangle errorBounds = this.GetErrorIconBounds(graphics, cellStyle, rowIndex);
                // The icon bounds are offset by the cell position before painting.
                errorBounds.Offset(cellBounds.X, cellBounds.Y);

                this.PaintErrorIcon(graphics, errorBounds, cellBounds, errorText);
            }
        }

        private void PrintText(Graphics g, Rectangle rec, Font font, string text)
        {
            // Empty values draw nothing and leave code untouched.
            if (text.Equals(""))
            {
                return;
            }
            if (code == null)
            {
                code = new Code();
            }
            // Setting ColorText moves the color characters into CharColor and recomputes CharWidth
            // including tab widths, so Text and CharColor have equal length.
            code.ColorText = text;  //  行全体を対象

            int i = 0;
            // Text is drawn one pixel below the area's top; rec2 moves right as each run is drawn.
            Rectangle rec2 = new Rectangle(rec.X, rec.Y + 1, rec.Width, rec.Height);

            while (i < code.Text.Length)
            {
                string s = "";

                char c = code.CharColor[i];

                //  行を色情報に従い区分けして出力する

                while (i < code.Text.Length && code.CharColor[i] == c)
                {
                    // Tabs become as many spaces as CreateTextIndex gave them, following the tab
                    // stops of Code.
                    if (code.Text[i].Equals('\t'))
                    {
                        s += new string(' ',code.CharWidth[i++]);
                    }
                    else
                    {
                        s += code.Text[i++].ToString();
                    }
                }

                // Indexing PaintBrush throws KeyNotFoundException for a color character with no
                // brush.
                g.DrawString(s, font, PaintBrush[c], rec2);

                // MeasureTrailingSpaces makes runs ending in spaces, such as expanded tabs,
                // advance by their full width.
                StringFormat sf = StringFormat.GenericTypographic;
                sf.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;

                SizeF requestedSize = g.MeasureString(s,font,rec.Width, sf);

                // Only a run whose whole text equals Hilite is shaded; with IsCase false, a run
                // "LDA" matches Hilite "lda". The shade is filled after the text, 2 pixels to the
                // right.
                if ((IsCase? s:s.ToUpper()).Equals(IsCase ? Hilite:Hilite.ToUpper()))
                {
                    g.FillRectangle(PaintBrush[COLOR.Hilite], rec2.X+2, rec2.Y, requestedSize.Width, requestedSize.Height);
                }

                // Advances by the measured width truncated to whole pixels; drawing stops once no
                // width remains.
                rec2.X += (int)requestedSize.Width;
                rec2.Width -= (int)requestedSize.Width;

                if(rec2.Width<=0)
                {
                    break;
                }
            }
        }
    }
}
