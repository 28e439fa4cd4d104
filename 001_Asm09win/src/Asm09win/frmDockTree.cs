/*
 * Shows a dockable panel listing source files as a tree, where each node's Name and Tag hold the
 * full path, its Text the file name, and its image key the file extension. Clicking a node,
 * double-clicking it or pressing Enter on it passes the node's Name to frmMain.ShowTab, and the
 * context menu passes its add and close actions to frmMain as well. frmMain keeps the tree in step
 * through AddNode, Rename, Close, SelectNode and Clear. The lookups search depth-first by Name and
 * stop at the first match. The first node added becomes the root, and every later node becomes a
 * direct child of that root.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using Asm09win.Properties;

namespace Asm09win
{
    public partial class frmDockTree : WeifenLuo.WinFormsUI.Docking.DockContent
    {
        /// <summary>
        /// Owner form that receives every user action from this panel; it is set once in the
        /// constructor.
        /// </summary>
        private frmMain main;
        private TreeView treeMain;
        private ImageList imgTree;
        private System.Windows.Forms.ContextMenuStrip ctxTree;
        private System.Windows.Forms.ToolStripMenuItem ctxAddFile;
        private System.Windows.Forms.ToolStripMenuItem ctxClose;

        /// <summary>
        /// ツリービューオブジェクトを取得します。
        /// </summary>
        public TreeView Tree
        {
            get { return treeMain; }
            set { treeMain = value; }
        }

        /// <summary>
        /// フォームを生成・初期化します。
        /// </summary>
        public frmDockTree(frmMain main)
        {
            InitializeComponent();
            
            // With the DockPanel Suite, closing the pane now only hides it, so the tree and its
            // nodes survive and the same instance can be shown again.
            this.HideOnClose = true;

            this.main = main;
        }

        /// <summary>
        /// ツリー内のノードがダブルクリックされた場合の処理を定義します。
        /// 定義の場所に移動し、タブ表示します。
        /// </summary>
        /// <param name="e"></param>
        private void treeMain_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Passes the full path held in Name, not the displayed file name, so frmMain can find
            // the matching tab.
            main.ShowTab(e.Node.Name);
        }

        /// <summary>
        /// ツリー内のノードがクリックされた場合の処理を定義します。
        /// ツリー上の値がラベルと一致する場合は移動、タブ表示します。
        /// </summary>
        /// <param name="e"></param>
        private void treeMain_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // A single click does the same as a double click, so a double click calls ShowTab
            // twice with the same path.
            main.ShowTab(e.Node.Name);
        }

        /// <summary>
        /// ツリー内のノードがキー入力された場合の処理を定義します。
        /// Enterキー押下時、選択されているタブファイルを表示させます。
        /// </summary>
        /// <param name="e"></param>
        private void treeMain_KeyDown(object sender, KeyEventArgs e)
        {
            // Enterを検知した場合
            if (e.KeyCode == Keys.Enter && treeMain.SelectedNode != null)
            {
                // The null check matters because Enter can be pressed while the tree is empty or
                // has no selection.
                main.ShowTab(treeMain.SelectedNode.Name);
            }
        }

        /// <summary>
        /// [プロジェクトに追加]-[既存の項目]選択時にソースを選択、追加します。
        /// </summary>
        private void ctxAddFile_Click(object sender, EventArgs e)
        {
            main.OpenSourceWithDialog(true);
        }

        /// <summary>
        /// [プロジェクトから除外]選択時に対象のファイルをクローズします。
        /// </summary>
        private void ctxClose_Click(object sender, EventArgs e)
        {
            // No node is passed, so which file gets closed is decided inside frmMain and not by
            // the node that was right-clicked.
            main.CloseTab();
        }

        /// <summary>
        /// ツリーを1レベルめから再描画します。
        /// 再構築する際などはこのメソッドを使用し、最新情報に書き換えます。
        /// </summary>
        public void Clear()
        {
            // BeginUpdate and EndUpdate suppress repainting while all nodes, including the root,
            // are removed; the next AddNode then creates a new root.
            treeMain.BeginUpdate();
            treeMain.Nodes.Clear(); // 初期化処理
            treeMain.EndUpdate();
        }

        /// <summary>
        /// ツリー内の指定された名前のものを複数階層対応で探し、選択状態にします。
        /// </summary>
        /// <param name="fname">選択するノードの名前</param>
        public void SelectNode(string fname)
        {
            TreeNode node;

            // If no node has this Name, the current selection is left unchanged.
            if (TryGetNode(fname, out node))
            {
                treeMain.SelectedNode = node;
            }
        }
        
        /// <summary>
        /// 引数が異なる場合の追加処理。
        /// 差分だけ引数を用意して指定のノードを追加します。
        /// </summary>
        /// <param name="fname">ノードのキー情報</param>
        /// <param name="icon">現時点は.ico予定</param>
        public void AddNode(string fname, Icon icon)
        {
            // アイコンのキーが存在しない場合、格納します。
            if (!imgTree.Images.ContainsKey(Path.GetExtension(fname)))
            {
                // Icons are cached per extension, and only the first icon seen for an extension is
                // kept; for example, a later "b.asm" reuses the ".asm" image stored for "a.asm"
                // and its own icon argument is ignored.
                imgTree.Images.Add(Path.GetExtension(fname), icon);
            }
            // For "src\main.asm", Name and Tag become "src\main.asm", Text becomes "main.asm" and
            // both image keys become ".asm".
            TreeNode node = new TreeNode(fname);
            node.Name = fname;
            node.Text = Path.GetFileName(fname);
            node.Tag = fname;
            node.ImageKey = Path.GetExtension(fname);
            node.SelectedImageKey = Path.GetExtension(fname);

            // 空の場合、最上位に追加します。
            if (treeMain.Nodes.Count == 0)
            {
                // The first file becomes the root, and the return also skips ExpandAll because
                // there is nothing below it yet.
                treeMain.Nodes.Add(node);
                return;
            }
            // すでにプロジェクトが存在する場合、そちらに格納します。
            treeMain.Nodes[0].Nodes.Add(node);

            // プロジェクト配下をすべて表示させます。
            treeMain.ExpandAll();
        }

        /// <summary>
        /// 指定された名称を再帰呼び出しでツリーから探し出し、
        /// 見つかった場合はパス情報にあわせて内容を更新します。
        /// </summary>
        /// <param name="oldName">変更前のツリー名（ファイルパス情報）</param>
        /// <param name="newName">変更後のツリー名（ファイルパス情報）</param>
        public void Rename(string oldName, string newName)
        {
            // Only the first node whose Name equals oldName is changed; if nothing matches, the
            // tree is left as it was.
            _Rename(treeMain.Nodes, oldName, newName);
        }

        /// <summary>
        /// [子のみ使用可能]指定された名称にファイル名を変え、最新化します。
        /// </summary>
        /// <param name="nodes">現在のツリーレベル</param>
        /// <param name="oldName">変更前のツリー名（ファイルパス情報）</param>
        /// <param name="newName">変更後のツリー名（ファイルパス情報）</param>
        private bool _Rename(TreeNodeCollection nodes, string oldName, string newName)
        {
            foreach (TreeNode node in nodes)
            {
                // キー名で比較し、OK
                if (node.Name.Equals(oldName))
                {
                    node.Name = newName;
                    node.Text = Path.GetFileName(newName);
                    node.Tag = newName;
                    // This only switches the image key; images are registered only in AddNode, so
                    // this method adds none to imgTree.
                    node.ImageKey = Path.GetExtension(newName);
                    node.SelectedImageKey = Path.GetExtension(newName);

                    // Returning true here also makes every enclosing recursive call return true at
                    // once, ending the whole search.
                    return true;
                    // 以降、作業中止（再帰呼出も止まります）
                }

                // 子要素がある場合…
                if (node.Nodes.Count > 0)
                {
                    // 見つからなかった場合、再帰呼び出し
                    if (_Rename(node.Nodes, oldName, newName))
                    {
                        return true;
                        // 以降、作業中止（再帰呼出も止まります）
                    }
                }
            }
            // False tells the caller one level up to keep scanning its remaining siblings.
            return false;
        }

        /// <summary>
        /// ツリー内の指定された名前のものを見つけだし、削除します。
        /// </summary>
        /// <param name="fname">削除するツリーノードのキー存在（ファイルパス＝フルパス）</param>
        public void Close(string fname)
        {
            _Close(treeMain.Nodes, fname);
        }

        /// <summary>
        /// [子のみ使用可能]
        /// ファイル名を頼りに、ノードをツリーから削除します。
        /// </summary>
        /// <param name="nodes">現在のツリーレベル</param>
        /// <param name="fname">削除するツリーノードのキー存在（ファイルパス＝フルパス）</param>
        private bool _Close(TreeNodeCollection nodes, string fname)
        {
            foreach (TreeNode node in nodes)
            {
                // キー名で比較し、OK
                if (node.Name.Equals(fname))
                {
                    // The node is removed from the collection being enumerated, which is only
                    // possible because the method returns right after; removing a node also
                    // removes its whole subtree, so closing the root empties the tree.
                    nodes.Remove(node);

                    return true;
                    // 以降、作業中止（再帰呼出も止まります）
                }

                // 子要素がある場合…
                if (node.Nodes.Count > 0)
                {
                    // 見つからなかった場合、再帰呼び出し
                    if (_Close(node.Nodes, fname))
                    {
                        return true;
                        // 以降、作業中止（再帰呼出も止まります）
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// ツリー内の指定された名前のものを複数階層対応で探し、ノード情報を返却します。
        /// </summary>
        /// <param name="fname">対象名</param>
        /// <param name="node">一致するノード情報</param>
        /// <returns>一致するノード情報が存在した場合はTrue</returns>
        private bool TryGetNode(string fname, out TreeNode node)
        {
            return _TryGetNode(treeMain.Nodes, fname, out node);
        }
        
        /// <summary>
        /// ツリー内の指定された名前のものを複数階層対応で探し、ノード情報を返却します。
        /// ※TryGetNodeの子。引数にコレクションを持ち、階層毎に探し、最後にノード情報を返します。
        /// </summary>
        /// <param name="nodes">ツリーコレクション</param>
        /// <param name="fname">対象名</param>
        /// <param name="node">一致するノード情報</param>
        /// <returns>一致するノード情報が存在した場合はTrue</returns>
        private bool _TryGetNode(TreeNodeCollection nodes, string fname, out TreeNode node)
        {
            // The out parameter must be assigned, so on a miss the caller receives a new, detached
            // empty node rather than null.
            node = new TreeNode();

            foreach (TreeNode tn in nodes)
            {
                // キー名で比較し、OK
                if (tn.Name.Equals(fname))
                {
                    node = tn;
                    return true;
                    // 以降、作業中止（再帰呼出も止まります）
                }

                // 子要素がある場合…
                if (tn.Nodes.Count > 0)
                {
                    // 見つからなかった場合、再帰呼び出し
                    if (_TryGetNode(tn.Nodes, fname, out node))
                    {
                        // Passes up the match found deeper in the tree; on a miss, the placeholder
                        // from the recursive call replaces this level's placeholder.
                        return true;
                        // 以降、作業中止（再帰呼出も止まります）
                    }
                }
            }
            // 最後まで処理したが、子に見つからない場合
            return false;
        }
    }
}
